/*
 * Scanner contract: ScanQRAsync takes the Xamarin.Forms Page to scan from, and its Task carries no
 * value, so ScanCompleted with ScannerEventArgs is the contract's only channel for output.
 */
using PoutryApps.EventArgModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;


namespace PoutryApps.Services.General
{
    public interface IScannerService
    {
        event EventHandler<ScannerEventArgs> ScanCompleted;
        Task ScanQRAsync(Page page);
    }
}
