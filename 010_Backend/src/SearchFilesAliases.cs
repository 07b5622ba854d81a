// Aliases of part 010 for searching files (helper srch): the searcher SearchAppService runs.
global using gh_eval_apq = VeltaZa.Backend.Search.Engine2.SearchV2Service;
global using gh_eval_apm = SystemAppService;
global using gh_eval_apo = SearchResultComposer;
global using gh_eval_iq = NamedItemList;
global using gh_eval_ap5 = SearchTreeQueries;
global using gh_eval_apu = VeltaZa.Backend.Search.Engine2.ISearchSource;
global using gh_eval_apv = VeltaZa.Backend.Search.Engine2.SearchContext;
global using gh_eval_apw = VeltaZa.Backend.Search.Engine2.OrderedSourceSearcher;
global using gh_eval_brq = VeltaZa.Backend.Search.Contracts.Models.SearchRequest;
global using gh_eval_brl = VeltaZa.Backend.Search.Contracts.Models.SearchPageRequest;
global using gh_eval_bri = SearchTreeNode;
global using gh_eval_bq3 = VeltaZa.Backend.Search.Engine2.SearchQueryResult;
global using gh_eval_bq1 = VeltaZa.gh_eval_aup;
global using SearchTreeQueryInput = VeltaZa.Backend.Search.Contracts.Models.SearchRequest;
