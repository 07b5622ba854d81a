/*
 * Keeps one performance-mode record in the "tz_PerformanceSetting" table and turns it into runtime
 * settings. The store reads and writes that row with raw SQL through a stateless session, always
 * under the fixed key "1", and stores each mode as its enum name. Loading fills in Auto defaults
 * when no row exists and inserts it. A detected CPU limit then overrides the stored modes; with
 * none detected, the stored modes are applied as a CPU limit instead. PerformanceSettings derives
 * a mode, thread priority and parallel count from such a record.
 */
using NHibernate;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using VeltaZa.FileSystem;
using VeltaZa.Ddd.BasicLibrary.Vmd.Setting;
using VeltaZa.Backend.Service.Music.Eval;

#nullable disable

/// <summary>
/// 读取和保存上下文性能设置
/// </summary>
internal class PerformanceSettingStore(
    IStatelessSession statelessSession,
    Microsoft.Extensions.Logging.ILogger<PerformanceSettingStore> contextLogger
) : IStateLoader<PerformanceSettingState>
{
    /// <summary>
    /// Key of the only row this store reads or writes; SaveAsync writes the same value as a
    /// literal.
    /// </summary>
    private const string SettingId = "1";
    private readonly IStatelessSession session = statelessSession;
    private Microsoft.Extensions.Logging.ILogger logger = contextLogger;

    public System.Threading.Tasks.Task SaveAsync(PerformanceSettingState model)
    {
        var setting = model.Setting;
        // Whether a row already exists decides between the INSERT and UPDATE paths below.
        var existing = LoadSetting();
        if (existing == null)
        {
            existing = new(setting)
            {
                Id = "1"
            };
            {
                IQuery query = session.CreateSQLQuery(
                    "INSERT INTO \"tz_PerformanceSetting\" " +
                    "(\"Id\", \"OnBattery\", \"OnPower\") " +
                    "VALUES (?, ?, ?)"
                );
                query.SetParameter(0, existing.Id);
                // Modes are written as enum names so that ParseMode can read them back with
                // Enum.TryParse.
                query.SetParameter(1, existing.OnBattery.ToString());
                query.SetParameter(2, existing.OnPower.ToString());
                query.ExecuteUpdate();
            }
            return Task.CompletedTask;
        }
        // Only the two mode columns change; the key stays as loaded.
        existing.OnPower = setting.OnPower;
        existing.OnBattery = setting.OnBattery;
        session.CreateSQLQuery(
            "UPDATE \"tz_PerformanceSetting\" SET " +
            "\"OnBattery\" = ?, \"OnPower\" = ? WHERE \"Id\" = ?"
            ).SetParameter(0, existing.OnBattery.ToString())
            .SetParameter(1, existing.OnPower.ToString())
            .SetParameter(2, existing.Id)
            .ExecuteUpdate();
        return Task.CompletedTask;
    }

    public System.Threading.Tasks.Task<PerformanceSettingState> LoadStateAsync()
    {
        var setting = LoadSetting();
        // With no stored row both modes default to Auto and Id stays null, so the next block
        // inserts the new row.
        if (setting == null)
        {
            setting = new();
            setting.OnBattery = PerformanceMode.Auto;
            setting.OnPower = PerformanceMode.Auto;
        }
        if (setting.Id == null)
        {
            setting.Id = SettingId;
            this.session.Insert(setting);
        }
        // When a CPU percentage is detected, the mode it maps to replaces both stored modes and is
        // written back. Otherwise the stored setting is pushed out through ApplyCpuLimit.
        var level = CpuLimitHelper.CurrentPercentage;
        if (level.HasValue)
        {
            var detected = new PerformanceModeSetting(CpuLimitHelper.ToPerformanceMode(level.GetValueOrDefault()));
            setting.OnBattery = detected.OnBattery;
            setting.OnPower = detected.OnPower;
            this.session.Update(setting);
        }
        else
        {
            PerformanceModeManager.ApplyCpuLimit(setting, logger);
        }
        return Task.FromResult(new PerformanceSettingState
        {
            Setting = setting,
            Current = new(setting)
        });
    }

    private PerformanceModeSetting LoadSetting()
    {
        // Columns are read by position, so row[0..2] must follow this SELECT order; FirstOrDefault
        // yields null when no row matches.
        var row = this.session.CreateSQLQuery(
            "SELECT " +
            "\"Id\", \"OnBattery\", \"OnPower\" " +
            "FROM \"tz_PerformanceSetting\" WHERE \"Id\" = ?"
            ).SetParameter(0, SettingId)
            .List<object[]>()
            .FirstOrDefault();
        if (row == null)
        {
            return null;
        }
        return new()
        {
            Id = row[0]?.ToString(),
            OnBattery = ParseMode(row[1]),
            OnPower = ParseMode(row[2])
        };
    }

    /// <summary>
    /// Falls back to Auto for null, empty or unparseable text. For example, "Normal" becomes Normal
    /// and "" becomes Auto.
    /// </summary>
    private static PerformanceMode ParseMode(object value)
    {
        string text = value == null ? null : value.ToString();
        if (text == null)
        {
            return PerformanceMode.Auto;
        }
        if (text.Length <= 0)
        {
            return PerformanceMode.Auto;
        }
        // Enum.TryParse here is case-sensitive and also accepts numeric strings.
        if (!Enum.TryParse<PerformanceMode>(text, out var performanceMode))
        {
            return PerformanceMode.Auto;
        }
        return performanceMode;
    }
}

[DebuggerDisplay("Mode = {Mode}, ParallelCount = {ParallelCount}")]
internal class PerformanceSettings : IEquatable<PerformanceSettings>
{
    /// <summary>
    /// Shared instance built from a Normal mode setting.
    /// </summary>
    public static readonly PerformanceSettings Default = new(new PerformanceModeSetting(PerformanceMode.Normal));
    private PerformanceMode mode;
    private System.Threading.ThreadPriority threadPriority;
    private readonly int parallelCount;
    private readonly int ioParallelCount;

    private readonly int cpuParallelCount;

    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public PerformanceMode Mode
    {
        get => mode;
        set => mode = value;
    }

    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public System.Threading.ThreadPriority ThreadPriority
    {
        get => threadPriority;
        set => threadPriority = value;
    }

    public int ParallelCount { get => parallelCount; init => parallelCount = value; }

    public int GetIoParallelCount() => ioParallelCount;

    public int GetCpuParallelCount() => cpuParallelCount;

    /// <summary>
    /// The mode comes from GetBatteryMode and the thread priority is derived from that mode. The IO
    /// and CPU counts are stored unchanged.
    /// </summary>
    public PerformanceSettings(PerformanceModeSetting setting, int ioParallelCount = 0, int cpuParallelCount = 0, int parallelCount = 0)
    {
        var performanceMode = CpuLimitHelper.GetBatteryMode(setting);
        var priority = CpuLimitHelper.ToThreadPriority(performanceMode);

        this.ioParallelCount = ioParallelCount;
        this.cpuParallelCount = cpuParallelCount;

        Mode = performanceMode;
        ThreadPriority = priority;
        // A parallelCount of 0 means the value is derived from the mode's maximum CPU percentage;
        // any other value is used as given.
        ParallelCount = (parallelCount != 0) ? parallelCount : CpuLimitHelper.ToMaxCpuPercentage(performanceMode);
    }

    /// <summary>
    /// 返回上下文性能配置缩放因子
    /// </summary>
    public float GetScaleFactor() => CpuLimitHelper.ToFactor(Mode);

    /// <summary>
    /// Equality checks Mode, ThreadPriority and ParallelCount only; the IO and CPU parallel counts
    /// are ignored.
    /// </summary>
    public bool Equals(PerformanceSettings other)
    {
        return other is not null &&
            Mode == other.Mode &&
            ThreadPriority == other.ThreadPriority &&
            ParallelCount == other.ParallelCount;
    }

    public override bool Equals(object obj)
    {
        if (obj is null)
        {
            return false;
        }
        if (ReferenceEquals(this, obj))
        {
            return true;
        }
        // The runtime types must match exactly, so a subclass instance never equals a base
        // instance.
        return obj.GetType() == GetType() && Equals((PerformanceSettings)obj);
    }
    /// <summary>
    /// The hash uses only Mode and ThreadPriority. Objects that are equal always share these two
    /// values, so their hashes stay equal.
    /// </summary>
    public override int GetHashCode()
        => ((int)Mode * 397) ^ (int)ThreadPriority;
}
