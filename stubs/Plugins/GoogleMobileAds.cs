// Stand-in for the Google Mobile Ads plug-in (AdMob): no ad is ever served; loads fail, shows print a notice.
using System;
using UnityEngine;

#pragma warning disable 67 // events that never fire: no ad ever loads or opens

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize IABBanner = new AdSize(468, 60);

        readonly int width, height;

        AdSize(int width, int height) { this.width = width; this.height = height; }

        public override string ToString() { return width + "x" + height; }
    }

    public enum AdPosition
    {
        TopLeft
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        readonly string adUnitId;
        readonly AdSize adSize;
        readonly AdPosition position;

        /// <summary>True between Show and Hide (the banner's place is shown, but no ad is in it).</summary>
        public bool shown { get; private set; }

        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.adSize = adSize;
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            Engine.Notice("AdMob: banner " + adUnitId + " (" + adSize + ", " + position + ") failed to load: no ads here");
        }

        public void Show()
        {
            shown = true;
            Engine.Notice("AdMob: banner " + adUnitId + " shown (empty: no ad loaded)");
        }

        public void Hide()
        {
            shown = false;
            Engine.Notice("AdMob: banner " + adUnitId + " hidden");
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosing;
        public event EventHandler<EventArgs> AdClosed;
        public event EventHandler<EventArgs> AdLeftApplication;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Engine.Notice("AdMob: interstitial " + adUnitId + " failed to load: no ads here");
            // The failure is raised synchronously inside LoadAd, while the plug-in reports a load
            // result later, after LoadAd has returned.
            if (AdFailedToLoad != null)
                AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "no ads here" });
        }

        public bool IsLoaded()
        {
            // Always false here, whereas the plug-in answers true once an ad has loaded.
            return false;
        }

        public void Show()
        {
            Engine.Notice("AdMob: interstitial " + adUnitId + " not shown: no ad loaded");
        }

        /// <summary>
        /// Does nothing here, unlike the plug-in's Destroy, which releases the native ad.
        /// </summary>
        public void Destroy()
        {
        }
    }
}
