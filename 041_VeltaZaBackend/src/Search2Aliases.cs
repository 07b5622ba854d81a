// Obfuscated names used by the search engine core and its analysis chain (041, helper search2) for the readable classes declared in them.
global using gh_eval_h8 = SegmentWord;
global using gh_eval_afl = WordSegmenter;
global using gh_eval_ku = SearchEngineCore;
global using gh_eval_pk = VeltaZa.Backend.asset.lucene_n.LexicalSearchService;
