/*
 * Looks up a message string by id in an embedded resource set, retrying with en-US and finally
 * returning the exception text when a lookup throws.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace TerminalProRes
{
	public static class MessageManager
	{
		public static string GetMessage(string msgid, CultureInfo culture)
		{
			var rm = new ResourceManager("TerminalProRes.Resources.Messages", typeof(MessageManager).Assembly);

			try
			{
				return rm.GetString(msgid, culture);
			}
			catch (System.Exception)
			{
				//error could be because of wrong culture
				try
				{
					return rm.GetString(msgid, CultureInfo.GetCultureInfo("en-US"));
				}
				catch (System.Exception ex)
				{
					//there is no resources for en-us
					return ex.Message;
				}
			}
		}

		/// <summary>
		/// Uses the calling thread's current culture, and returns any exception as its message text
		/// instead of letting it propagate.
		/// </summary>
		public static string GetMessage(string msgid)
		{
			try
			{
				return GetMessage(msgid, CultureInfo.CurrentCulture);
			}
			catch (System.Exception ex)
			{
				return ex.Message;
			}
		}
	}
}
