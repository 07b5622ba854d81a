// Aliases of part 010 for searching files (helper srch): the searcher SearchAppService runs.
global using gh_eval_apq = VeltaZa.Backend.Search.Engine2.SearchV2Service;
global using gh_eval_apm = SystemAppService;
global using gh_eval_iq = NamedItemList;
