/*
 * Implements ICookieService on Android's WebView CookieManager. Cookies are written one piece at a
 * time, read back as a raw header string, and flushed to storage, using the pre-Lollipop APIs on
 * older devices.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Webkit;
using RenleVio.Diagnostic;
using RenleVio.Domain.Gateways;
using Java.Lang;
using Xamarin.Forms;

namespace RenleVio.Droid.Services
{
	public class CookieService : Java.Lang.Object, ICookieService, IValueCallback
	{
		public void SetCookie(string domain, string rawCookies)
		{
			if (string.IsNullOrEmpty(domain) || string.IsNullOrEmpty(rawCookies))
			{
				return;
			}

			if (rawCookies.Contains(";"))
			{
				// Each piece keeps any space that followed the ';', e.g. "a=1; b=2" sets "a=1" and
				// " b=2".
				var cookies = rawCookies.Split(';');
				foreach (var cookie in cookies) {
					SetCookieInternal(domain, cookie);
				}
			}
			else
			{
				SetCookieInternal(domain, rawCookies);
			}

			// Flushing after all pieces are set makes them persist.
			SyncCookies();
		}

		/// <returns>The raw cookies.</returns>
		/// <param name="domain">Domain.</param>
		public string GetRawCookies(string domain)
		{
			return CookieManager.Instance.GetCookie(domain);
		}

		public string GetCookie(string domain)
		{
			var rawCookies = CookieManager.Instance.GetCookie(domain);
			string cookie = null;
			if (!string.IsNullOrWhiteSpace(rawCookies))
			{
				var parts = rawCookies.Split(';');
				foreach (var part in parts)
				{ 
					// The match is a case-sensitive substring test, so "sessioncookie=abc"
					// matches; for "a=1; sessioncookie=x=y" the result is "x=y". With no match, an
					// empty string is returned instead of null.
					if (part.Contains("cookie"))
					{
						var separator = new string[] { "=" };
						// Only the first '=' separates the value. A part with no '=' has no value
						// and is passed over.
						var nameAndValue = part.Split(separator, 2, StringSplitOptions.None);
						if(nameAndValue.Length > 1)
						{ 
							cookie = nameAndValue[1];
							break;
						}
					}
				}
			}
			return cookie ?? string.Empty;
		}

		public void ClearCoockie(string domain)
		{
		}

		public void ClearAllCookies()
		{
			CookieManager cookieManager = CookieManager.Instance;

			// On Lollipop and later, removal is asynchronous and reports to OnReceiveValue on this
			// object, which ignores the result.
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
				cookieManager.RemoveAllCookies(this);
			else
				cookieManager.RemoveAllCookie();
		}

		public void OnReceiveValue(Java.Lang.Object value)
		{
		}

		public void SyncCookies()
		{
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
				CookieManager.Instance.Flush();
			else
				CookieSyncManager.Instance.Sync();
		}

		private void SetCookieInternal(string domain, string cookie)
		{
			CookieManager cookieManager = CookieManager.Instance;
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
				cookieManager.SetCookie(domain, cookie, new SetCookieValueCallback());
			else
				cookieManager.SetCookie(domain, cookie);
		}
	}

	class SetCookieValueCallback : Java.Lang.Object, IValueCallback
	{
		readonly Lazy<ILogger> _logger = new Lazy<ILogger>(() =>
		{
			return DependencyService.Get<ILogger>();
		});

		/// <summary>
		/// The boolean result of each asynchronous set is cast but not acted on.
		/// </summary>
		public void OnReceiveValue(Java.Lang.Object value) {
			value.JavaCast<Java.Lang.Boolean>();
		}
	}
}
