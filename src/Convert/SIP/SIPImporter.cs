using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using AlroVex.SI.Data;

namespace AlroVex.SI.Convert.SIP
{
    public class SIPImporter
    {
        #region Fields and Properties

        public SipConversionMode ConvertMode;

        public string SourceFilename;

        public string ConvertedFilename;

        public bool IsNSWModel;

        #endregion

        #region Constructor

        /// <summary>
        /// The defaults are single conversion mode and a model that is not NSW; ConvertMode is
        /// assigned twice with the same value.
        /// </summary>
        public SIPImporter()
        {
            ConvertMode = SipConversionMode.Single;
            IsNSWModel = false;
            ConvertMode = SipConversionMode.Single;
        }

        #endregion

        #region Conversion Methods

        public void StartConversionV9(bool keepNewDefaults = false)
        {
            SIP9Importer convertor = new SIP9Importer(this, keepNewDefaults);
            convertor.DoConversion();
        }

        #endregion
        #region Database Access
        /// <summary>
        /// Saves the changes to the current project database on a separate
        /// thread and waits for that thread to complete.
        /// 
        /// This should only be used when changes to the 'SIProjectDB' database
        /// are being made to that database. When that is done, SUBMITTING
        /// the changes at that point is unavoidable.
        /// 
        /// Any exception raised while saving is re-thrown on the calling thread.
        /// </summary>
        /// <param name="projectDB">The target 'SIProjectDB'</param>
        internal void ProjectDBSubmitChanges(SIProjectDB projectDB)
        {
            // The loop body runs at most once: a successful save breaks out and a failed one
            // throws, so the loop never repeats.
            while (true)
            {
                Exception excep = null;

                // Local function so the worker thread can write the captured exception back into
                // excep for the calling thread to inspect after Join.
                void SubmitChanges()
                {
                    try
                    {
                        projectDB.SaveChanges();
                    }
                    catch (Exception e)
                    {
                        excep = e;
                        // Don’t do anything with the exception here, as
                        // it is re-thrown on the calling thread.
                    }
                }

                var th = new Thread(SubmitChanges)
                {
                    Name = "Thread_ProjectDBSubmitChanges",
                    Priority = ThreadPriority.Highest
                };

                th.Start();
                // Join makes this call blocking; excep is read only after the worker has finished,
                // so there is no race on it.
                th.Join();      // Wait for the thread to complete.
                if (excep == null) break;
                // Rethrowing with throw excep resets the stack trace to this line; the trace from
                // SaveChanges is lost.
                throw excep;    // Re-throw the exception.
            }
        }
        #endregion
        #region DeleteNetwork

        /// <summary>
        /// Clears the site associations of the routes of a new (and erroneous)
        /// network.
        /// </summary>
        internal void DeleteNetworkOnError(SIProjectDB newDB, Network newNetwork)
        {
            // A null network means nothing was created, so there is nothing to clear.
            if (newNetwork != null)                         
            {
                // The route and site lists are materialised first so the collections are not
                // enumerated while their items are being changed.
                List<Route> newRouteList = newNetwork.Routes.ToList();
                List<RouteNwSite> routeNwSiteList = newRouteList.SelectMany(r => r.RouteNwSites).ToList();

                // Remove all site associations

                foreach (var routeSite in routeNwSiteList)
                    routeSite.NetworkSite = null;
            }
        }
        #endregion

        #region Events and Event Handlers

        public delegate void SipConversionCompleteHandler(object sender, SipConversionCompleteEventArgs e);
        public event SipConversionCompleteHandler ConversionComplete;
        internal void OnConversionComplete(SipConversionCompleteEventArgs e)
        {
            // The handler is read twice here; unlike the ConversionError pattern below, this is
            // not safe if the last subscriber detaches between the check and the call.
            if (ConversionComplete != null)
                ConversionComplete(this, e);
        }

        public event AsyncCompletedEventHandler ConversionError;
        internal void OnConversionError(AsyncCompletedEventArgs e) => ConversionError?.Invoke(this, e);

        public delegate void SipConversionProgressHandler(object sender, SipConversionProgressEventArgs e);
        public event SipConversionProgressHandler ConversionProgress;
        internal void OnConversionProgress(SipConversionProgressEventArgs e)
        {
            if (ConversionProgress != null)
                ConversionProgress(this, e);
        }
        #endregion
    }
}
