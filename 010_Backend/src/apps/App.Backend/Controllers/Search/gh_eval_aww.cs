/// <summary>
/// The search controller's face recognition (gh_eval_aww). Declared nowhere; the controller calls none of its members (face search is the face recognition module's, api/app/face-recognition).
/// </summary>
internal class gh_eval_aww
{
}
