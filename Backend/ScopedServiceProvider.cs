using Microsoft.Extensions.DependencyInjection;

/// <summary>
/// 一个任务的服务范围：任务结束后不再提供服务
/// </summary>
internal sealed class ScopedServiceProvider : System.IServiceProvider, System.IDisposable {
    private System.IServiceProvider provider;
    private ScopedServiceProvider(System.IServiceProvider provider) {
        this.provider = provider;
    }
    public static ScopedServiceProvider Create(IServiceScope scope) {
        return new ScopedServiceProvider(scope.ServiceProvider);
    }
    public object GetService(System.Type serviceType) {
        var current = provider ?? throw new System.ObjectDisposedException(nameof(ScopedServiceProvider));
        return current.GetService(serviceType);
    }
    public void Dispose() {
        provider = null;
    }
}
