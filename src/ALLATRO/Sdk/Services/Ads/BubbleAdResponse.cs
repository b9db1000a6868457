/*
 * Deserialized ad group reply: a group id used when logging a close, and the list of ads.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ALLATRO.Sdk.Services.Ads {
	public class BubbleAdResponse {
		public BubbleAdResponse() {
		}

		[JsonProperty("1")]
		public string GroupId {
			get;
			set;
		}

		[JsonProperty("2")]
		public List<BubbleAdData> ListAdData {
			get;
			set;
		}
	}
}
