/*
 * Event arguments holding a settable message for a failed ad load.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public AdFailedToLoadEventArgs()
        {

        }

        public String Message { get; set; }
    }
}
