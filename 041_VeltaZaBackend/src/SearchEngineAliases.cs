// Obfuscated names used by the search engine core and its analysis chain (041) for the readable classes declared in them.
// The query building of the engine generation (041 gh_eval_j0, Jz.g.cs, fenlevex/lucene.net, net_v451 SearchRequest).
