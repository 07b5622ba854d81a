// Obfuscated names used by the search engine's files (041, helper search) for the readable classes declared in them.
global using gh_eval_f0 = SlopToken;
global using gh_eval_fw = VeltaZa.Backend.Queries.QueryPredicateCompiler;
global using gh_eval_fx = QueryCompiler;
global using gh_eval_fy = CompiledQuery;
global using gh_eval_fz = QueryMatcher;
global using gh_eval_km = VeltaZa.Backend.Queries.QueryCompileOptions;
global using gh_eval_ky = VeltaZa.Backend.Searching.Domain.IndexDirectory;
global using gh_eval_pa = VeltaZa.eval.IndexWriterHost;
global using gh_eval_pb = VeltaZa.eval.IndexWriteOperation;
global using gh_eval_pc = VeltaZa.eval.IndexWriteOptions;
global using gh_eval_pd = VeltaZa.eval.IndexWriteRequest;
global using gh_eval_kz = VeltaZa.Backend.Searching.Domain.FileSystemIndexDirectory;
global using gh_eval_k0 = VeltaZa.Backend.Searching.Domain.PreparedIndexDirectory;
global using gh_eval_ik = IndexOptimizer;
global using gh_eval_pm = VeltaZa.Backend.asset.lucene_n.MemoryCache;
