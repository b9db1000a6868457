/*
 * Shows an FAQ page in an embedded web view and opens the device mail client with a prepared
 * message. Start hides the view and wires its events: a successful load marks the page loaded,
 * notifies the listener and shows it, a failed load reports the error and hides it, and the close
 * event hides it and notifies faqClose. ViewFAQ checks the network, then either shows the page
 * already loaded or starts a load whose result arrives in those handlers.
 */
using UnityEngine;
using System.Text;

namespace com.miralio.sdkminigame
{
    public class CareManager : MonoBehaviour
    {
        public UniWebView _webView;
        public OnCareListener faqClose;
        public OnCareListener faqLoadComplete;
        public OnCareErrorListener faqLoadFail;
        /// <summary>
        /// Set after a successful load so later ViewFAQ calls show the page without reloading; a
        /// failed load clears it.
        /// </summary>
        private bool isLoadWebview = false;
        void Start()
        {
            _webView.gameObject.SetActive(false);
            // Showing is left to the load-complete handler, which calls Show only on success.
            _webView.autoShowWhenLoadComplete = false;

            _webView.OnWebViewShouldClose += (v) =>
            {
                _webView.gameObject.SetActive(false);
                _webView.HideToolBar(false);
                _webView.Hide();
                if (faqClose != null)
                    faqClose();
                return false;
            };
            _webView.OnLoadComplete += (v, success, errorMessage) =>
            {
                if (success)
                {
                    isLoadWebview = true;
                    if (faqLoadComplete != null)
                        faqLoadComplete();
                    _webView.Show();
                }
                else
                {
                    if (faqLoadFail != null)
                        faqLoadFail(errorMessage);
                    _webView.HideToolBar(false);
                    isLoadWebview = false;
                    _webView.gameObject.SetActive(false);
                }
            };
        }

        public void SendEmail(string receiver, string subject, string body, string cc = "", string bcc = "")
        {
            // Every part is URL-escaped so that characters such as & or ? inside the text cannot
            // break the mailto query; a space becomes %20, as mail clients read it.
            receiver = System.Uri.EscapeDataString(receiver);
            subject = System.Uri.EscapeDataString(subject);
            body = System.Uri.EscapeDataString(body);
            cc = System.Uri.EscapeDataString(cc);
            bcc = System.Uri.EscapeDataString(bcc);

            StringBuilder mail = new StringBuilder("mailto:");
            mail.Append(receiver + "?");
            mail.Append("subject=" + subject);
            mail.Append("&body=" + body);
            // cc and bcc are added only when non-empty; escaping leaves an empty string empty.
            if (cc != string.Empty)
                mail.Append("&cc=" + cc);
            if (bcc != string.Empty)
                mail.Append("&bcc=" + bcc);
            Application.OpenURL(mail.ToString());
        }

        public void ViewFAQ()
        {
            // Without network only the fail listener is told and the view stays inactive.
            if (SDKManager.instance.connectionManager.CheckNetwork())
            {
                _webView.gameObject.SetActive(true);
                if (isLoadWebview)
                {
                    _webView.Show();
                }
                else
                {
                    _webView.Load();
                }
            }
            else
            {
                if (faqLoadFail != null)
                    faqLoadFail("Out of connection");
            }
        }
    }
}
