using System;
using System.Globalization;
using System.Net;

// The current time as the Date header of a response from Constants.CONNECTION_CHECK_URL.
public static class NetworkTime
{
	// Null when there is no connection or no Date header.
	public static DateTime? DateCurrent
	{
		get
		{
			try
			{
				HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(Constants.CONNECTION_CHECK_URL);
				webRequest.Timeout = 2000;
				using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse())
				{
					string date = webResponse.Headers["Date"];
					return date == null ? (DateTime?)null : DateTime.Parse(date, CultureInfo.InvariantCulture);
				}
			}
			catch
			{
				return null;
			}
		}
	}
}
