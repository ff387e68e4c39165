using System;
using System.Threading.Tasks;
using PoutryApps.EventArgModels;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace PoutryApps.Services.General
{
    /// <summary>
    /// Opens the scanner page as a modal page; the first code read closes it and is announced
    /// through ScanCompleted.
    /// </summary>
    public class ScannerService : IScannerService
    {
        public event EventHandler<ScannerEventArgs> ScanCompleted;

        public async Task ScanQRAsync(Page page)
        {
            var scannerPage = new ZXingScannerPage();
            scannerPage.OnScanResult += result => Device.BeginInvokeOnMainThread(async () =>
            {
                await page.Navigation.PopModalAsync();
                ScanCompleted?.Invoke(this, new ScannerEventArgs { ResultText = result.Text });
            });
            await page.Navigation.PushModalAsync(scannerPage);
        }
    }
}
