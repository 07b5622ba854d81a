using Microsoft.Extensions.Configuration;
using Priravio.Collections.Pagination;
using Priravio.ErrorHandling;
using VeltaZa.Backend.Application.Startup;
using Xunit;

namespace Backend.Tests;

public class CoreRulesTests
{
    [Fact]
    public void Extra_info_is_found_on_the_exception_its_inner_exceptions_or_a_business_exception()
    {
        var inner = new InvalidOperationException("inner").WithErrorCode("E42");
        var outer = new Exception("outer", inner);

        Assert.Null(outer.GetExtraInfo());
        Assert.Equal("E42", outer.GetExtraInfo(searchInner: true).ErrorCode);

        var business = new Exception("wrapped", new BusinessException("B1", "business message", "details", null, Microsoft.Extensions.Logging.LogLevel.Warning));
        var info = business.GetExtraInfo();
        Assert.Equal("B1", info.ErrorCode);
        Assert.Equal(ErrorSeverity.Warning, info.Severity);
    }

    [Fact]
    public void Offset_pagination_rejects_a_negative_skip_an_empty_take_and_a_take_over_the_maximum()
    {
        var pagination = new OffsetPagination(20, 10);
        Assert.Equal((20, 10), (pagination.SkipCount, pagination.TakeCount));

        Assert.Throws<ArgumentException>(() => new OffsetPagination(-1, 10));
        Assert.Throws<ArgumentException>(() => new OffsetPagination(0, 0));
        Assert.Throws<ArgumentException>(() => new OffsetPagination(0, 101, maxTakeCount: 100));
    }

    [Fact]
    public void The_profile_db_config_is_read_as_the_default_connection_string_and_reloaded_when_optional_and_missing()
    {
        var profile = Path.Combine(Path.GetTempPath(), "backend-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(profile);
        var dbConfig = Path.Combine(profile, "db.config");

        var missing = new ConfigurationBuilder()
            .Add(new UserConfigurationSource { FilePath = dbConfig, Optional = true, ReloadOnChange = false }).Build();
        Assert.Null(missing["ConnectionStrings:Default"]);

        Assert.Throws<FileNotFoundException>(() => new ConfigurationBuilder()
            .Add(new UserConfigurationSource { FilePath = dbConfig, Optional = false, ReloadOnChange = false }).Build());

        File.WriteAllText(dbConfig, "Host=127.0.0.1;Port=8001");
        var present = new ConfigurationBuilder()
            .Add(new UserConfigurationSource { FilePath = dbConfig, Optional = true, ReloadOnChange = false }).Build();
        Assert.Equal("Host=127.0.0.1;Port=8001", present["ConnectionStrings:Default"]);
    }
}
