/*
 * Formats money: below 1000 as a truncated whole number, otherwise divided by 1000 until below
 * 1000, with two decimals and K, M, B or T.
 */
using System;
using System.Globalization;

public static class MoneyUnit
{
    static readonly string[] units = { "K", "M", "B", "T" };

    public static string MoneyToStr(double money)
    {
        if (money < 1000)
            return ((long)money).ToString();
        int u = 0;
        money /= 1000;
        // The rounding check avoids output like 1000.00K: 999,999 gives 999.999, which rounds to
        // 1000, so it becomes 1.00M. Values beyond T stay in T.
        while (u < units.Length - 1 && Math.Round(money, 2) >= 1000)
        {
            money /= 1000;
            u++;
        }
        return money.ToString("0.00", CultureInfo.InvariantCulture) + units[u];
    }
}
