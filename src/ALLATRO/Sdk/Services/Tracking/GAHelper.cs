/*
 * Forwards session and activity calls to the Google Analytics V4 plugin, and does nothing when no
 * instance exists.
 */
using ALLATRO.Sdk.Utils;
using UnityEngine;

namespace ALLATRO.Sdk.Services.Tracking
{
    public class GAHelper : IAnalyticsHelper
    {
        public void StartSession()
        {
            var ga = GoogleAnalyticsV4.getInstance();
            if (ga != null)
            {
                ga.StartSession();
            }
        }

        public void StopSession()
        {
            var ga = GoogleAnalyticsV4.getInstance();
            if (ga != null)
            {
                ga.StopSession();
            }
        }

        public void LogActivity(ActivityType actionType, string typeExtend = "", int amount = 0)
        {
            var ga = GoogleAnalyticsV4.getInstance();
            if (ga != null)
            {
                // The action type name becomes the category and typeExtend the action; the label
                // is empty and amount is the value.
                ga.LogEvent(
                    actionType.ToString(),
                    typeExtend,
                    string.Empty,
                    amount);
            }
        }
    }
}
