// Names the app services derive from for the app-service base (ApplicationServiceBase.cs).
global using AppServiceBase = ApplicationServiceBase;
global using BackendApplicationServiceBase = ApplicationServiceBase;
global using RemoteApplicationService = ApplicationServiceBase;
global using AppServiceWithUow = ApplicationServiceBase;
global using gh_eval_blg = ApplicationServiceBase;
