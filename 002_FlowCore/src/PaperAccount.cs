using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Flow.Protocol;
namespace Flow.Core;

/// <summary>An in-app paper account with simulated balance, positions and orders.</summary>
public sealed class PaperAccount
{
    public string Id { get; set; } = Strings.PaperIdPrefix() + Guid.NewGuid().ToString(Strings.GuidFormat())[..6].ToUpperInvariant();
    public string Name { get; set; } = Strings.PaperAccountName();
    public double StartBalance { get; set; } = 50_000;
    public double Balance { get; set; } = 50_000;
    public double Commission { get; set; } = 2.10;          // per contract per side
    public Dictionary<string, PaperPosition> Positions { get; set; } = new();
    public List<PaperOrder> Orders { get; set; } = new();
    /// <summary>Ticks of adverse slip applied to stop and market fills; 0 assumes touch-exact fills.</summary>
    public int SlippageTicks { get; set; }
    /// <summary>Fill a resting limit the moment price merely touches its level instead of requiring a trade through it.
    /// Off by default: a touch with no volume at it doesn't mean you got filled.</summary>
    public bool FillOnTouch { get; set; }
}

public sealed class PaperPosition
{
    public double Qty { get; set; }   // signed
    public double Avg { get; set; }
}

public sealed class PaperOrder
{
    public string Id { get; set; } = Strings.Blank();
    public string Sym { get; set; } = Strings.Blank();
    public int Side { get; set; }
    public OrdType Type { get; set; }
    public double Qty { get; set; }
    public double Price { get; set; }
    public double Trigger { get; set; }
    public bool Triggered { get; set; }
    /// <summary>Protective tick distances as given on the order itself.</summary>
    public int StopTicks { get; set; }
    public int TargetTicks { get; set; }
    public string OcoPeer { get; set; }
    public long Ts { get; set; }
}

// ======================================================================== prop-rule compliance

/// <summary>An account's evaluation plan: profit target, trailing drawdown and the other rules it is held to.</summary>
public sealed class PropPlan
{
    public string Name { get; set; } = Strings.PlanName();
    public string AccountMatch { get; set; } = Strings.PlanAccountMatch();          // account whose status panel applies
    public double StartBalance { get; set; } = 50_000;
    public double ProfitTarget { get; set; } = 3_000;            // to pass
    public double Drawdown { get; set; } = 2_000;                // trailing, in dollars
    public string DrawdownType { get; set; } = Strings.DefaultDrawdownType();          // End-of-day | Intraday
    /// <summary>Peak level at which the drawdown stops trailing. 0 = trail up to the profit target.</summary>
    public double TrailStopsAt { get; set; }
    public double DailyLossLimit { get; set; } = 1_000;          // 0 = none
    public int MinTradingDays { get; set; } = 1;
    public double ConsistencyPct { get; set; }                  // 0 = none; best-day share of total profit
}

/// <summary>What the app has worked out for an account.</summary>
public sealed class PropAccountState
{
    public double PeakEod { get; set; }            // highest end-of-day balance (EOD trailing)
    public double PeakEquity { get; set; }         // highest intraday equity (intraday trailing)
    public long SessionKey { get; set; }           // day key of session start
    public double SessionStartBalance { get; set; }
    public double LastSeenBalance { get; set; }
    public bool Confirmed { get; set; }            // after the historical replay at startup
    public HashSet<string> TradingDays { get; set; } = new();
    public Dictionary<string, double> DayPnl { get; set; } = new();
}

/// <summary>Evaluates prop-firm rules against the account's balance and equity. Pure function of state + balance, so it is directly testable.</summary>
public sealed class PropRules
{
    public Dictionary<string, PropAccountState> Accounts { get; set; } = new();

    /// <summary>State for an account, creating it at "start of session" if unseen.</summary>
    public PropAccountState StateFor(string account, PropPlan plan, double balance)
    {
        if (!Accounts.TryGetValue(account, out var s))
        {
            // First sight of an account: seed both peaks from the higher of its start and current balance.
            s = new PropAccountState
            {
                PeakEod = Math.Max(plan.StartBalance, balance),
                PeakEquity = Math.Max(plan.StartBalance, balance),
                SessionStartBalance = balance,
                LastSeenBalance = balance,
            };
            Accounts[account] = s;
        }
        return s;
    }

    /// <summary>Observe the current balance/equity, rolling the peak at trading-session boundaries so EOD is the highest settled
    /// end-of-day balance rather than the highest intraday moment.</summary>
    public void Observe(string account, PropPlan plan, double balance, double openPnl, long nowMs)
    {
        var s = StateFor(account, plan, balance);
        var key = Ledger.SessionKey(nowMs);
        if (s.SessionKey != key)
        {
            // SessionKey 0 means the account was never observed, so there is no ended session to
            // settle on first sight.
            if (s.SessionKey != 0 && s.LastSeenBalance > 0)
                s.PeakEod = Math.Max(s.PeakEod, s.LastSeenBalance);   // settle the session that just ended
            s.SessionKey = key;
            s.SessionStartBalance = balance;
        }
        s.LastSeenBalance = balance;
        // Updated on every observation, so the intraday peak captures open profit even if it is
        // later given back.
        s.PeakEquity = Math.Max(s.PeakEquity, balance + openPnl);
        var day = DayKey(nowMs);
        // Overwritten on every observation, so it holds the latest realized session result for
        // that day, excluding open P&L.
        s.DayPnl[day] = balance - s.SessionStartBalance;
    }

    /// <summary>Record a trading day — only called for accounts that actually traded, so watching does not count toward a minimum.</summary>
    public void OnFill(string account, long tsMs)
    {
        // Fills for accounts that were never observed are dropped.
        if (Accounts.TryGetValue(account, out var s)) s.TradingDays.Add(DayKey(tsMs));
    }

    public static string DayKey(long ms) =>
        DateTimeOffset.FromUnixTimeMilliseconds(Ledger.SessionKey(ms)).AddHours(7).ToString(Strings.DayKeyFormat());

    public PropReport Evaluate(string account, PropPlan plan, double balance, double openPnl)
    {
        var s = StateFor(account, plan, balance);
        var equity = balance + openPnl;
        var target = plan.StartBalance + plan.ProfitTarget;
        // Any value other than the intraday type falls back to end-of-day trailing.
        var peak = plan.DrawdownType == Strings.IntradayDrawdownType() ? s.PeakEquity : s.PeakEod;
        var trailTo = plan.TrailStopsAt > 0 ? plan.TrailStopsAt : target;
        // Trailing stops once the peak reaches the trail-to level.
        var locked = peak >= trailTo;
        // The floor trails the peak but never sits below start minus drawdown, and stops rising at
        // the trail-to level. With start 50,000, drawdown 2,000 and target 53,000: a peak of
        // 51,500 gives 49,500, and a peak of 54,000 gives 51,000.
        var dd = Math.Max(plan.StartBalance - plan.Drawdown, Math.Min(peak, trailTo) - plan.Drawdown);
        var ddRoom = equity - dd;
        var sessionPnl = equity - s.SessionStartBalance;
        // Session P&L includes open P&L, so an open loss uses up daily room. A 1,000 limit with
        // the session down 700 leaves 300.
        var dailyRoom = plan.DailyLossLimit > 0 ? plan.DailyLossLimit + sessionPnl : double.PositiveInfinity;
        // With equity 51,500, start 50,000 and target 3,000, progress is 0.5. The result is held
        // between -1 and 1.5.
        var progress = Math.Clamp((equity - plan.StartBalance) / plan.ProfitTarget, -1, 1.5);

        // Consistency: the largest single day as a share of total profit. Prop firms phrase this as a cap (best day under
        // some % of profit), so track against the %.
        double? bestDayShare = null;
        // Only winning days add to the total, but the best day is the largest of all days. If no
        // day is positive, no share is computed and consistency does not block a pass.
        var totalDayProfit = s.DayPnl.Values.Where(v => v > 0).Sum();
        if (plan.ConsistencyPct > 0 && totalDayProfit > 0)
            bestDayShare = s.DayPnl.Values.Max() / totalDayProfit;

        PropStatus status;
        string reason;
        // Breaches are checked before Passed, so a breached account can never report Passed.
        // Passing uses settled balance, not equity, so open profit alone never passes.
        if (ddRoom <= 0) { status = PropStatus.Breached; reason = Strings.DrawdownBreachedReason(); }
        else if (plan.DailyLossLimit > 0 && dailyRoom <= 0) { status = PropStatus.Breached; reason = Strings.DailyLossBreachedReason(); }
        else if (balance >= target && s.TradingDays.Count >= plan.MinTradingDays &&
                 (bestDayShare is not { } share || share <= plan.ConsistencyPct / 100.0))
        { status = PropStatus.Passed; reason = Strings.PassedReason(); }
        else if (ddRoom < plan.Drawdown * 0.25 || dailyRoom < plan.DailyLossLimit * 0.25)
        { status = PropStatus.Danger; reason = Strings.DangerReason(); }
        else if (ddRoom < plan.Drawdown * 0.5 || dailyRoom < plan.DailyLossLimit * 0.5)
        { status = PropStatus.Caution; reason = Strings.CautionReason(); }
        else { status = PropStatus.OnTrack; reason = Strings.OnTrackReason(); }

        return new PropReport(plan, balance, equity, sessionPnl, target, target - equity, progress,
            dd, ddRoom, locked, dailyRoom, s.TradingDays.Count, bestDayShare, status, reason);
    }

    public static PropRules Load(string path)
    {
        // Any read or parse failure yields empty rules, discarding all saved account state.
        try { if (File.Exists(path)) return JsonSerializer.Deserialize<PropRules>(File.ReadAllText(path), Json) ?? new(); }
        catch { }
        return new();
    }

    public void Save(string path)
    {
        // The path must include a directory part, since an empty directory name makes
        // CreateDirectory throw.
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, JsonSerializer.Serialize(this, Json));
    }

    private static readonly System.Text.Json.JsonSerializerOptions Json = new() { WriteIndented = true };
}
