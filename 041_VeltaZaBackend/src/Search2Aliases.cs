// Obfuscated names used by the search engine core and its analysis chain (041, helper search2) for the readable classes declared in them.
global using gh_eval_h8 = SegmentWord;
global using gh_eval_afl = WordSegmenter;
global using gh_eval_ku = SearchEngineCore;
global using gh_eval_pk = VeltaZa.Backend.asset.lucene_n.LexicalSearchService;
// The query building of the engine generation (041 gh_eval_j0, Jz.g.cs, fenlevex/lucene.net, net_v451 SearchRequest).
global using gh_eval_j0 = VeltaZa.Common.QueryLanguage.ParsedQuery;
global using gh_eval_jz = VeltaZa.Backend.Engine.gh_eval_jz;
global using gh_eval_j8 = VeltaZa.Backend.Search.Contracts.Models.SearchOccurrence;
global using gh_eval_jo = Lucene.Net.QueryParsers.Classic.ClauseSet;
global using gh_eval_jw = Lucene.Net.QueryParsers.Classic.SearchClause;
global using gh_eval_jx = Lucene.Net.QueryParsers.Classic.SearchClauseList;
global using gh_eval_jy = Lucene.Net.QueryParsers.Classic.FileSearchClauses;
global using gh_eval_kb = global::PathHierarchyQuery;
global using gh_eval_ke = global::UltraQueryElement;
global using gh_eval_lk = global::SearchRequest;
