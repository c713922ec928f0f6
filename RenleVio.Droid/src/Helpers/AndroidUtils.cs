/*
 * Builds android.resource URIs that point at the app's raw resources, either by name or by
 * resource id.
 */
using System;
using Android.Content;
using Android.Net;
using Android.Provider;

namespace RenleVio.Droid.Helpers
{
	public static class AndroidUtils
	{ 
		public static Android.Net.Uri GetRawResourceUriById(Context context, int resourceId)
		{
			string name = null;
			try
			{
				name = context.Resources.GetResourceEntryName(resourceId);
			}
			catch (Exception ex)
			{
			}
			// An id with no entry name makes GetResourceEntryName throw; that is caught, and null
			// is returned.
			if (name == null)
			{
				return null;
			}
			return GetRawResourceUriByName(context, name);
		}

		public static Android.Net.Uri GetRawResourceUriByName(Context context, string resourceName)
		{
			try
			{
				return Android.Net.Uri.Parse("android.resource://" + context.PackageName
						+ "/raw/" + resourceName);
			}
			catch (Exception e)
			{
				return null;
			}
		}
	}
}
