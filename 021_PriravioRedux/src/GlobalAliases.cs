// Build-wide aliases of part 021 (Priravio.Redux): obfuscated names used by callers for the readable classes of this part.
global using LCU.State.API.Priravio;
global using gh_eval_bg1 = Priravio.ActionEnvelope;
global using gh_eval_bgw = Priravio.ActionType;
global using gh_eval_bgx = Priravio.ActionDispatchException;
global using gh_eval_bhk = global::EffectResult;
global using gh_eval_bhm = global::EffectDispatcher;
global using gh_eval_bhn = global::EffectDispatchContext;
global using gh_eval_bia = global::StateUpdate;
global using gh_eval_bin = global::StoreException;
global using gh_eval_bhw = Priravio.Redux.IDispatcher;
global using DispatchOptions = Priravio.Redux.IDispatcher;
global using ActionHandlerBase = global::gh_eval_bho;
