/*
 * Concatenates the text of stored chunks, selected by an Id prefix derived from the request and a
 * Sequence of at least 1000, into one in-memory reader, returning null when nothing matches.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NHibernate;
using NHibernate.Linq;

internal class ChunkedTextSource : gh_eval_av6 {
	private readonly gh_eval_bbt sessionProvider;
	public ChunkedTextSource(gh_eval_bbt sessionProvider) {
		this.sessionProvider = sessionProvider;
	}

	public async Task<TextReader> eval_n9(gh_eval_a5y request) {
		if (request.eval_c() == null) {
			throw new ArgumentNullException(request.eval_c());
		}
		string prefix = gh_eval_a80.eval_a(request.eval_c());
		// The session is disposed when this block exits, so the awaited chunks must be loaded
		// before returning.
		using (ISession session = this.sessionProvider.eval_b()) {
			IQueryable<gh_eval_a97> query = session.Query<gh_eval_a97>()
				.Where(x => x.Id.StartsWith(prefix) && x.Sequence >= 1000)
				.OrderBy(x => x.Sequence);
			gh_eval_a97[] chunks = await gh_eval_bk8.eval_a<gh_eval_a97>(query, default(CancellationToken));
			if (chunks == null) {
				return null;
			}
			if (chunks.Length > 0) {
				// Joining with no separator keeps the chunks in Sequence order, exactly as stored.
				return new StringReader(string.Join("", chunks.Select(x => x.Text)));
			}
			return null;
		}
	}
}
