/*
 * Fans every session and activity call out to each helper in its list, in list order. The list is
 * fixed at construction and holds a single GAHelper.
 */
using System.Collections.Generic;

namespace ALLATRO.Sdk.Services.Tracking
{
    public class AnalyticsController : IAnalyticsHelper
    {
        private List<IAnalyticsHelper> analyticsHelpers;

        public AnalyticsController()
        {
            // A helper that throws stops the loop, so the helpers after it miss that call.
            analyticsHelpers = new List<IAnalyticsHelper>
            {   
                new GAHelper(),
            };
        }

        public void StartSession()
        {
            for (var i = 0; i < analyticsHelpers.Count; i++)
            {
                analyticsHelpers[i].StartSession();
            }
        }

        public void StopSession()
        {
            for (var i = 0; i < analyticsHelpers.Count; i++)
            {
                analyticsHelpers[i].StopSession();
            }
        }

        public void LogActivity(ActivityType actionType, string typeExtend = "", int amount = 0)
        {
            for (var i = 0; i < analyticsHelpers.Count; i++)
            {
                analyticsHelpers[i].LogActivity(actionType, typeExtend, amount);
            }
        }
    }
}
