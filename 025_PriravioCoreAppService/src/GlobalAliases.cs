// Names the app services derive from for the app-service base (gh_eval_blg.cs).
global using gh_eval_blg = ApplicationServiceBase;
global using AppServiceBase = ApplicationServiceBase;
global using BackendApplicationServiceBase = ApplicationServiceBase;
global using RemoteApplicationService = ApplicationServiceBase;
global using AppServiceWithUow = ApplicationServiceBase;
