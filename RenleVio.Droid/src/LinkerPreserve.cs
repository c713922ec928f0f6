using System;
using Akavache.Sqlite3;

namespace RenleVio.Droid
{
	[Preserve]
	public static class LinkerPreserve
	{
		/// <summary>
		/// Referencing the type keeps SQLitePersistentBlobCache from being removed by the linker.
		/// </summary>
		static LinkerPreserve()
		{
			// Additional include to the default linker behavior
			throw new Exception(typeof(SQLitePersistentBlobCache).FullName);
		}
	}

	public class PreserveAttribute : Attribute
	{
		public PreserveAttribute()
		{
		}
	}
}
