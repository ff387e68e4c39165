/*
 * Event arguments carrying the text a scanner read.
 */
using System;

namespace PoutryApps.EventArgModels
{
    public class ScannerEventArgs : EventArgs
    {
        public string ResultText { get; set; }
    }
}
