// Stands in for the back-end's report endpoints: every figure is computed from the stored records of the house's current lot.
using System.Globalization;
using System.Text.Json.Nodes;

namespace Server
{
    public partial class Store
    {
        /// <summary>Units: sale, feed and biomass weights in kg; AvgWeight in kg (the weighing screen says so); WeightOfFingerling, body-weight norms and feed per bird in g.</summary>
        void MapReports()
        {
            // Registers GET report handlers in the store's shared handler table, each taking a
            // house guid (a farm guid for DailyReport) as the first path argument and, where used,
            // a day as the second. Figures come only from the house's Live records, with weights
            // turned from kg to g by multiplying by 1000. Ratio gives null for a missing or zero
            // divisor, and N gives null for a non-finite value, so Prune later drops that property
            // unless the code substitutes 0 with "?? 0". Week maps day ages 1 to 7 to week 1 and 8
            // to 14 to week 2, and never goes below 1.
            On("GET", "FeedReport", c => Many(Live("FeedOut", c.Arg(0)).GroupBy(x => S(x, "FeedGuid") ?? "").Select(g =>
            {
                var feed = Find("FeedList", g.Key);
                return new JsonObject
                {
                    ["FeedGuid"] = g.Key, ["FeedCode"] = S(feed, "FeedCode") ?? S(g.First(), "FeedCode"), ["FeedName"] = S(feed, "FeedName"),
                    ["TotalWeight"] = N(g.Sum(x => D(x, "TotalWeight")))
                };
            })));

            On("GET", "AquaConnectReport", c => Ok(Summary(c.Arg(0))));

            On("GET", "AverageDailyGrowth_FCRReport", c =>
            {
                var house = c.Arg(0);
                var start = LotStart(house);
                var ins = Live("ChickenIn", house).ToList();
                var fingerling = ins.Count == 0 ? 0 : ins.Average(x => D(x, "WeightOfFingerling"));
                var biomas = ins.Sum(x => D(x, "Biomas"));
                return Many(Sorted(Live("ChickenWeight", house), "EventDate").Where(w => start != null && Dt(w, "EventDate") != null).Select(w =>
                {
                    var day = Dt(w, "EventDate").Value.Date;
                    var avg = D(w, "AvgWeight") * 1000;
                    var feed = Live("FeedOut", house).Where(x => Dt(x, "EventDate")?.Date <= day).Sum(x => D(x, "TotalWeight"));
                    return new JsonObject
                    {
                        ["DayOld"] = DayOld(start, day),
                        ["AverageDailyGrowth"] = N(Ratio(avg - fingerling, DayOld(start, day)) ?? 0),
                        ["FCR"] = N(Ratio(feed, Alive(house, day, true) * avg / 1000 - biomas) ?? 0)
                    };
                }));
            });

            On("GET", "DailyReport", c =>
            {
                var day = Day(c.Arg(1));
                return Many(Houses(c.Arg(0)).Select(h =>
                {
                    var house = S(h, "Guid");
                    var alive = Alive(house, day, false);
                    return new JsonObject
                    {
                        ["HouseGuid"] = house, ["HouseName"] = S(h, "HouseName"),
                        ["ChickenRemovals"] = N(Ratio(Removed(house, day, false) * 100, alive) ?? 0),
                        ["ChickenFeedInTakes"] = N(Ratio(FeedOn(house, day) * 1000, alive) ?? 0)
                    };
                }));
            });

            On("GET", "DailyReportDetail", c =>
            {
                var house = c.Arg(0);
                var day = Day(c.Arg(1));
                var start = LotStart(house);
                var age = DayOld(start, day);
                var alive = Alive(house, day, false);
                var norm = _seed["EvbenexNorm"];
                var feedNorm = norm["WeeklyFeedInTake"].AsArray();
                var o = new JsonObject
                {
                    ["HouseName"] = S(Find("House", house), "HouseName"), ["ArrivalDate"] = start?.ToString("s"), ["AgeDays"] = age, ["DateOldChicken"] = age,
                    ["ChickenRemovelsByDay"] = N(Ratio(Removed(house, day, false) * 100, alive) ?? 0),
                    ["TotalChickenRemovels"] = N(Ratio(Removed(house, day, true) * 100, Live("ChickenIn", house).Sum(x => D(x, "NoChickenIn"))) ?? 0),
                    ["FeedRateByDay"] = N(Ratio(FeedOn(house, day) * 1000, alive) ?? 0),
                    ["EvbenexNormFeedInTake"] = feedNorm[Math.Min(Week(age), feedNorm.Count) - 1].GetValue<int>()
                };
                for (var n = 1; n <= 5; n++)
                {
                    var weighed = Sorted(Live("ChickenWeight", house), "EventDate").LastOrDefault(w => Dt(w, "EventDate") is DateTime d && d.Date <= day && Week(DayOld(start, d)) == n);
                    o[$"Bw{n}stWeek"] = D(weighed, "AvgWeight") * 1000;
                    o[$"EvbenexNorm{n}"] = norm["WeeklyBodyWeight"][n - 1].GetValue<double>();
                }
                return Ok(o);
            });

            On("GET", "VaccineScheduleReport", c =>
            {
                var house = c.Arg(0);
                var farm = FarmOf(house);
                var start = LotStart(house);
                var used = Coll("MedicationUse").Where(x => OfHouse(x, house) && (start == null || Dt(x, "EventDate") >= start.Value.Date))
                    .Select(x => (Medication: S(Find("MedicationLot", S(x, "MedicationLotGuid")), "MedicationGuid"), Day: Dt(x, "EventDate") ?? DateTime.Today)).ToList();
                var schedules = Sorted(Coll("VaccineSchedule"), "DayOld")
                    .Where(x => Eq(S(x, "FarmGuid"), farm) && (x["ListHouseGuid"] as JsonArray ?? []).Any(n => Eq(V(n), house))).ToList();
                // A use of a medication counts for the dose of it scheduled nearest to the use's date.
                bool Done(JsonObject row, string medication) => used.Any(u => Eq(u.Medication, medication) && schedules
                    .Where(s => Enumerable.Range(1, 3).Any(k => Eq(S(s, $"MedicationGuid{k}"), medication)))
                    .MinBy(s => Math.Abs((u.Day.Date - (start ?? u.Day).Date.AddDays(D(s, "DayOld"))).TotalDays)) == row);
                var rows = schedules
                    .Select(x =>
                    {
                        var o = Out(_routes["VaccineSchedule"], x, c);
                        var dateUse = start?.Date.AddDays(D(x, "DayOld"));
                        o["DateUse"] = dateUse?.ToString("s");
                        for (var k = 1; k <= 3; k++)
                        {
                            var medication = S(x, $"MedicationGuid{k}");
                            if (string.IsNullOrEmpty(medication))
                                o.Remove($"MedicationName{k}");
                            else
                                o[$"IsStatus{k}"] = Done(x, medication) ? 1 : dateUse < DateTime.Today ? 2 : 3;
                        }
                        return o;
                    });
                return Ok(new JsonObject
                {
                    ["HouseGuid"] = house, ["HouseName"] = S(Find("House", house), "HouseName"), ["TranstrationDate"] = start?.ToString("s"),
                    ["vaccineScheduleDto"] = new JsonArray(rows.ToArray<JsonNode>())
                });
            });
        }

        /// <summary>The summary (aqua connect) report of the house's current lot.</summary>
        JsonObject Summary(string house)
        {
            var area = D(Find("House", house), "Area");
            var ins = Live("ChickenIn", house).ToList();
            var sold = Sold(house).ToList();
            var feedOut = Live("FeedOut", house).ToList();
            var start = LotStart(house);
            double stocked = ins.Sum(x => D(x, "NoChickenIn")), soldQuantity = sold.Sum(x => D(x, "TotalQuantity"));
            double harvest = sold.Sum(x => D(x, "TotalWeightOfType1") + D(x, "TotalWeightOfType2") + D(x, "TotalWeightOfType3"));
            double feed = feedOut.Sum(x => D(x, "TotalWeight")), biomas = ins.Sum(x => D(x, "Biomas"));
            double larvaeCost = ins.Sum(x => D(x, "TotalPriceOfFingerling")), revenue = sold.Sum(x => D(x, "TotalRevenue"));
            double feedCost = feedOut.Sum(x => D(x, "TotalWeight") * FeedPrice(FarmOf(house), S(x, "FeedGuid")));
            double investment = feedCost + larvaeCost + Live("ExpenseTransaction", house).Sum(x => D(x, "TotalCost"));
            double fingerling = ins.Count == 0 ? 0 : ins.Average(x => D(x, "WeightOfFingerling"));
            double? period = start == null ? null : DayOld(start, sold.Max(x => Dt(x, "TransactionDate")) ?? DateTime.Today);
            return new JsonObject
            {
                ["StockingDensity"] = N(Ratio(stocked, area)), ["CulturePeriod"] = N(period),
                ["AverageDailyGrowth"] = N(Ratio(Ratio(harvest * 1000, soldQuantity) - fingerling, period)),
                ["Production"] = N(Ratio(harvest, area)), ["SurvivalRate"] = N(Ratio(soldQuantity, stocked)), ["TotalOfFeed"] = N(feed),
                ["FCR"] = N(Ratio(feed, harvest - biomas)), ["FCRFingerling"] = N(Ratio(feed, harvest)), ["FeedCost"] = N(feedCost),
                ["PostLarvaeCost"] = N(larvaeCost), ["TotalWeightOfHarvesting"] = N(harvest), ["TotalRevenue"] = N(revenue),
                ["TotalInvestment"] = N(investment), ["ProductionCost"] = N(Ratio(investment, harvest)), ["Profit"] = N(revenue - investment),
                ["ProfitPerkg"] = N(Ratio(revenue - investment, harvest))
            };
        }

        /// <summary>Chickens in the house on the day: placed up to the day, less those dead, removed or sold before it (or up to it).</summary>
        double Alive(string house, DateTime day, bool outsOfTheDay)
        {
            bool Upto(JsonObject x, bool sameDay) => Dt(x, "TransactionDate")?.Date is DateTime d && (sameDay ? d <= day : d < day);
            return Live("ChickenIn", house).Where(x => Upto(x, true)).Sum(x => D(x, "NoChickenIn"))
                - Live("ChickenRemoval", house).Where(x => Upto(x, outsOfTheDay)).Sum(x => D(x, "NoOfDead") + D(x, "NoOfRemoval"))
                - Sold(house).Where(x => Upto(x, outsOfTheDay)).Sum(x => D(x, "TotalQuantity"));
        }

        /// <summary>Dead plus removed chickens on the day (or, cumulative, up to it).</summary>
        double Removed(string house, DateTime day, bool cumulative) => Live("ChickenRemoval", house)
            .Where(x => Dt(x, "TransactionDate")?.Date is DateTime d && (cumulative ? d <= day : d == day)).Sum(x => D(x, "NoOfDead") + D(x, "NoOfRemoval"));

        double FeedOn(string house, DateTime day) => Live("FeedOut", house).Where(x => Dt(x, "EventDate")?.Date == day).Sum(x => D(x, "TotalWeight"));

        /// <summary>The farm's latest standard price of the feed, 0 when none is set.</summary>
        double FeedPrice(string farm, string feed) => D(Sorted(Coll("FeedPriceStandard").Where(p => Eq(S(p, "FarmGuid"), farm) && Eq(S(p, "FeedGuid"), feed)), "-CreatedDate").FirstOrDefault(), "FeedPrice");

        static int Week(int dayOld) => Math.Max(1, (dayOld + 6) / 7);
        static DateTime Day(string text) => DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.Date : DateTime.Today;
        static double? Ratio(double? a, double? b) => a == null || b == null || b == 0 ? null : a / b;
        static JsonNode N(double? v) => v is double x && double.IsFinite(x) ? JsonValue.Create(Math.Round(x, 4)) : null;
    }
}
