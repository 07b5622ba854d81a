/*
 * Downloads the resource at a bookmark's URL and streams the HTTP response body straight into a
 * file at the given path.
 */
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace VeltaZa.Core.Lucene
{
	class IMMutableArraysBuilder
	{
		/// <exception cref="T:System.IO.IOException">发生 I/O 错误。</exception>
		public static async Task DownloadAsync(LuceneModel_Bookmark bookmark, string path)
		{
			HttpClient client = new HttpClient();
			using (Stream source = await client.GetStreamAsync(bookmark.GetUrl()))
			{
				// FileMode.Create overwrites any existing file at path, and creates the file if it
				// is missing.
				using (FileStream target = new FileStream(path, FileMode.Create))
				{
					await source.CopyToAsync(target);
					target.Flush();
				}
			}
		}
	}
}
