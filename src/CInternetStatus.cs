/*
 * Checks internet reachability by fetching a provider home page on a background thread and storing
 * the outcome in InternetStatus. A Windows Forms timer starts each cycle. Its tick turns the timer
 * off and launches the worker, which sends an HTTP GET and sets a boolean result. The completion
 * handler copies that result into InternetStatus and turns the timer back on, so only one check is
 * in flight at a time. DebugString is cleared on each tick and collects a timestamped trace of the
 * cycle.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.Diagnostics;

namespace mySpellingGenie {
    public class CInternetStatus {
        /// <summary>
        /// Stays at its default of false until the first check completes.
        /// </summary>
        public bool InternetStatus;
        public System.Windows.Forms.Timer _oTimer;
        BackgroundWorker _oWorker;
        public string DebugString = "";
        /// <summary>
        /// _Url and _ProviderSelected are always changed together, and only when a response's
        /// status is not OK.
        /// </summary>
        private string _Url = "http://www.google.com"; 
        private string _ProviderSelected = "Google";
        public CInternetStatus()
        {
            _oWorker = new BackgroundWorker();
            _oWorker.WorkerReportsProgress = false;
            _oWorker.WorkerSupportsCancellation = false;
            _oWorker.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork);
            _oWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                            BackgroundWorker_RunWorkerCompleted);

            _oTimer = new System.Windows.Forms.Timer();
            _oTimer.Interval = 5000;  // 5,000 ms = 5 seconds
            // Enabling the timer here starts polling as soon as the object is built; Tick is
            // raised on the UI thread.
            _oTimer.Enabled = true;
            _oTimer.Tick += (sender, e) => OnTick();
        }
        private void OnTick()
        {
            // Stopping the timer keeps a later tick from calling RunWorkerAsync while the worker
            // is still busy, which would throw.
            _oTimer.Enabled = false;
            DebugString = "";
            DebugString = DebugString + DateTime.Now + "; Entering OnTick" + Environment.NewLine;
            DebugString = DebugString + DateTime.Now + "; Executing RunWorkerAsync()" + Environment.NewLine;
            _oWorker.RunWorkerAsync();
        }


        private void BackgroundWorker_DoWork(object sender,
                DoWorkEventArgs e)
        {
            try
                {
                DebugString = DebugString + DateTime.Now + "; Entering BackgroundWorker_DoWork()" + Environment.NewLine;

                // GetResponse throws WebException for connection failures and error status codes,
                // so those reach the catch rather than the else branch.
                HttpWebRequest oRequest = (HttpWebRequest)HttpWebRequest.Create(_Url);

                DebugString = DebugString + DateTime.Now + "; Provider: " + _ProviderSelected + "; URL: " + _Url + Environment.NewLine;
 
                DebugString = DebugString + DateTime.Now + "; Executing GetResponse()" + Environment.NewLine;
                HttpWebResponse oResponse = (HttpWebResponse)oRequest.GetResponse();
                DebugString = DebugString + DateTime.Now + "; Response StatusCode: " + oResponse.StatusCode.ToString() + Environment.NewLine;
                 if (HttpStatusCode.OK == oResponse.StatusCode) {
                     oResponse.Close();
                    e.Result = true;
                    DebugString = DebugString + DateTime.Now + "; e.Result = True" + Environment.NewLine;
                 }
                else {
                   oResponse.Close();
                   e.Result = false;
                   DebugString = DebugString + DateTime.Now + "; e.Result = False; StatusCode: " + oResponse.StatusCode.ToString() + Environment.NewLine;
                   // -- try alternate provider sites
                   if (_ProviderSelected == "Google")
                    {
                        // The next check goes to the other provider, so repeated non-OK responses
                        // make the checks alternate between the two sites.
                        _ProviderSelected = "Bing";
                        _Url = "http://www.bing.com";
                    } else
                    {
                        _ProviderSelected = "Google";
                        _Url = "http://www.google.com";
                    }
                   
 
                }
            } catch (WebException ex)
            {
                // Unlike a non-OK response, an exception leaves the selected provider unchanged.
                e.Result = false;
                DebugString = DebugString + DateTime.Now + "; e.Result Exception: " + ex.Message + Environment.NewLine;
            }
        }

        private void BackgroundWorker_RunWorkerCompleted(object sender,
                RunWorkerCompletedEventArgs e)
        {
            DebugString = DebugString + DateTime.Now + "; Entering RunWorkerCompleted" + Environment.NewLine;
            // Exceptions other than WebException arrive here through e.Error and are rethrown on
            // the UI thread.
            if (e.Error != null)
            {
                Trace.TraceError(e.Error.Message);
                DebugString = DebugString + DateTime.Now + "; e.Error.Message = " + e.Error.Message + Environment.NewLine;
                throw e.Error;
            }
            // This cast holds because every path through DoWork that finishes without an exception
            // sets a bool result.
            if ( (bool) e.Result)
            {
                InternetStatus = true;
                DebugString = DebugString + DateTime.Now + "; InternetStatus = True" + Environment.NewLine;
            }
            else
            {
                InternetStatus = false;
                DebugString = DebugString + DateTime.Now + "; InternetStatus = False" + Environment.NewLine;
            }

            // Turning the timer back on schedules the next check five seconds after this one has
            // finished.
            _oTimer.Enabled = true;
        }
    }
}
