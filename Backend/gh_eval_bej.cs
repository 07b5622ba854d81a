/// <summary>
/// 硬件指纹信息：处理器、主板、硬盘、显卡标识和网卡地址
/// </summary>
internal class gh_eval_bej
{
    private string[] macAddresses;
    private string[] videoControllers;
    private string[] diskSerials;
    private string[] baseboardSerials;
    private string[] processorIds;

    public string[] eval_f() => macAddresses;

    public void eval_f(string[] value) => macAddresses = value;

    public string[] eval_g() => videoControllers;

    public void eval_g(string[] value) => videoControllers = value;

    public string[] eval_h() => diskSerials;

    public void eval_h(string[] value) => diskSerials = value;

    public string[] eval_i() => baseboardSerials;

    public void eval_i(string[] value) => baseboardSerials = value;

    public string[] eval_j() => processorIds;

    public void eval_j(string[] value) => processorIds = value;
}
