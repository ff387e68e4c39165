// Stand-in for ZXing.Net.Mobile.Forms' scanner page: the camera is a device, so the user enters what it would read.
using Xamarin.Forms;

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerPage : ContentPage
    {
        private readonly Entry _codeEntry = new Entry { Placeholder = "QR code" };

        public event ScanResultDelegate OnScanResult;

        public ZXingScannerPage()
        {
            var scanButton = new Button { Text = "Scan" };
            scanButton.Clicked += (sender, e) => OnScanResult?.Invoke(new Result(_codeEntry.Text ?? string.Empty, null, null, BarcodeFormat.QR_CODE));
            Title = "Scanner";
            Content = new StackLayout { Padding = 20, Children = { _codeEntry, scanButton } };
        }
    }
}
