// Stands in for the back-end's non-CRUD endpoints: login, registration, locations, master data, farm houses and computed lists.
using System.Text.Json.Nodes;

namespace Server
{
    public partial class Store
    {
        #region Account

        void MapAccount()
        {
            On("POST", "Authentication", c => c.Arg(0).ToLowerInvariant() switch
            {
                "login" => _users.FirstOrDefault(u => Eq(S(u, "Username"), S(c.Body, "Username")) && S(u, "Password") == S(c.Body, "Password")) is JsonObject u
                    ? Issue(u) : Err(401, "str_CouldNotLogin"),
                "refreshtoken" => _users.FirstOrDefault(u => Eq(S(u, "_Token"), S(c.Body, "Token")) && Eq(S(u, "_RefreshToken"), S(c.Body, "RefreshToken"))) is JsonObject u
                    ? Issue(u) : Err(401, "err_RefreshToken"),
                _ => NotFound
            });

            On("GET", "Registration", c => Code(c.Arg(1)) is JsonObject code ? Ok(new JsonObject { ["InvitationCode"] = S(code, "Code") }) : NotFound);
            On("POST", "Registration", c =>
            {
                var code = Code(S(c.Body, "InvitationCode"));
                var name = S(c.Body, "Email");
                if (code == null)
                    return NotFound;
                if (string.IsNullOrWhiteSpace(name) || _users.Any(u => Eq(S(u, "Username"), name)))
                    return Err(409, "str_Invalid");
                var farm = new JsonObject { ["FarmGuid"] = Guid.NewGuid().ToString(), ["FarmName"] = S(c.Body, "FarmName"), ["FarmCode"] = $"F{_farms.Count + 1:000}" };
                var user = new JsonObject
                {
                    ["UserGuid"] = Guid.NewGuid().ToString(), ["Username"] = name, ["Password"] = S(c.Body, "IdentityNo"),
                    ["Role"] = "Farmer", ["FarmManager"] = S(c.Body, "FullName")
                };
                _farms.Add(farm);
                _users.Add(user);
                _farmUsers.Add(new JsonObject { ["UserGuid"] = S(user, "UserGuid"), ["FarmGuid"] = S(farm, "FarmGuid") });
                code["Used"] = true;
                return Ok(new JsonObject { ["UserGuid"] = S(user, "UserGuid"), ["Username"] = name, ["FarmGuid"] = S(farm, "FarmGuid") });
            });

            On("PUT", "User", c =>
            {
                var user = _users.FirstOrDefault(u => Eq(S(u, "UserGuid"), S(c.Body, "UserGuid")));
                var ok = c.Arg(0) == "ChangePassword" && user != null && S(user, "Password") == S(c.Body, "OldPassword") && !string.IsNullOrEmpty(S(c.Body, "NewPassword"));
                if (ok)
                    user["Password"] = S(c.Body, "NewPassword");
                return Ok(new JsonObject { ["Result"] = ok });
            });

            On("GET", "PoultryFarm_User", c => Many(FarmsOf(c.Arg(0)).Select(f => Pick(f, "FarmGuid", "FarmName", "FarmCode"))));

            On("GET", "GlobalLocation", c =>
            {
                string[] filters = c.Arg(0).ToLowerInvariant() switch
                {
                    "countries" => [],
                    "provinces" => ["CountryCode"],
                    "districts" => ["CountryCode", "ProvinceCode"],
                    "wards" => ["CountryCode", "DistrictCode"],
                    _ => null
                };
                if (filters == null)
                    return NotFound;
                return Many(_seed[c.Arg(0)].AsArray().OfType<JsonObject>()
                    .Where(x => filters.Select((f, i) => Eq(S(x, f), c.Arg(i + 1))).All(b => b))
                    .Select(x => Pick(x, "LocationCode", "LocationName")));
            });

            On("GET", "MasterData", c => Many((_seed["MasterData"][c.Arg(0)] as JsonArray ?? []).OfType<JsonObject>()
                .Select(m => new JsonObject { ["Id"] = m["Id"]?.DeepClone(), ["Description"] = S(m, Lang(c.Arg(1) == "" ? c.Lang : c.Arg(1))) })));

            On("GET", "images", c => _images.TryGetValue(c.Arg(0), out var bytes)
                ? new Reply(200, null, bytes, c.Arg(0).EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? "image/png" : "image/jpeg") : NotFound);
        }

        Reply Issue(JsonObject user)
        {
            var token = NewToken();
            var refresh = NewToken();
            user["_Token"] = token;
            user["_RefreshToken"] = refresh;
            _tokens[token] = user;
            return Ok(new JsonObject
            {
                ["UserGuid"] = S(user, "UserGuid"), ["Username"] = S(user, "Username"), ["Role"] = S(user, "Role"),
                ["Token"] = token, ["RefreshToken"] = refresh, ["Expires"] = DateTime.Now.AddDays(1).ToString("s"), ["FarmManager"] = S(user, "FarmManager")
            });
        }

        JsonObject Code(string code) => _codes.FirstOrDefault(k => Eq(S(k, "Code"), code) && !B(k, "Used"));

        #endregion

        #region Farm houses

        void MapFarm()
        {
            On("GET", "GetFarmHouseBase", c => Many(Houses(c.Arg(0)).Select(h => HouseOut(h, false))));
            On("GET", "GetFarmHousesList", c => Many(Houses(c.Arg(0)).Select(h => HouseOut(h, true))));
            On("POST", "CreateFarmHouse", c =>
            {
                var house = SetHouse(new JsonObject { ["Guid"] = Guid.NewGuid().ToString(), ["MaxDaysOldSetting"] = 45 }, c.Body);
                Coll("House").Add(house);
                return Ok(HouseDto(house));
            });
            On("PUT", "CreateFarmHouse", c => Find("House", S(c.Body, "Guid")) is JsonObject h ? Ok(HouseDto(SetHouse(h, c.Body))) : NotFound);
            On("DELETE", "ChickenLot", c =>
            {
                if (Find("House", c.Arg(0)) == null)
                    return NotFound;
                foreach (var r in _routes.Values.Where(r => r.Lot))
                    foreach (var x in Live(r.Name, c.Arg(0)).ToList())
                        x["_Closed"] = true;
                return Ok(new JsonObject());
            });
        }

        static JsonObject SetHouse(JsonObject house, JsonObject dto)
        {
            house["HouseName"] = S(dto, "FarmHouseName");
            house["Area"] = D(dto, "Area");
            house["Deep"] = D(dto, "Deep");
            house["Schedule"] = S(dto, "Schedule");
            house["FarmGuid"] = S(dto, "FarmGuid");
            return house;
        }

        static JsonObject HouseDto(JsonObject h) => new()
        {
            ["Guid"] = S(h, "Guid"), ["FarmGuid"] = S(h, "FarmGuid"), ["FarmHouseName"] = S(h, "HouseName"),
            ["Area"] = D(h, "Area"), ["Deep"] = D(h, "Deep"), ["Schedule"] = S(h, "Schedule")
        };

        JsonObject HouseOut(JsonObject h, bool counters)
        {
            var g = S(h, "Guid");
            var o = new JsonObject { ["HouseGuid"] = g, ["HouseName"] = S(h, "HouseName"), ["Area"] = D(h, "Area"), ["Deep"] = D(h, "Deep") };
            if (!counters)
                return o;
            o["MaxDaysOldSetting"] = (int)D(h, "MaxDaysOldSetting");
            o["Schedule"] = S(h, "Schedule");
            o["StartDate"] = LotStart(g)?.ToString("s");
            o["LastOutDate"] = Sold(g).Max(x => Dt(x, "TransactionDate"))?.ToString("s");
            o["TotalChickenStart"] = (int)Live("ChickenIn", g).Sum(x => D(x, "NoChickenIn"));
            o["TotalChickenSold"] = (int)Sold(g).Sum(x => D(x, "TotalQuantity"));
            o["TotalChickenDead"] = (int)Live("ChickenRemoval", g).Sum(x => D(x, "NoOfDead") + D(x, "NoOfRemoval"));
            return o;
        }

        /// <summary>Start of the house's current lot: its earliest chicken-in date.</summary>
        DateTime? LotStart(string house) => Live("ChickenIn", house).Min(x => Dt(x, "TransactionDate"));

        /// <summary>The current lot's sales that were not rejected.</summary>
        IEnumerable<JsonObject> Sold(string house) => Live("ChickenSold", house).Where(x => D(x, "ConfirmationStatusId") != 3);

        record Move(DateTime? Day, double In, double Dead, double Removal, double Sold);

        static int DayOld(DateTime? start, DateTime day) => start == null ? 0 : (day.Date - start.Value.Date).Days;

        #endregion

        #region Record lists with server logic

        void MapRecords()
        {
            Route R(string name) => _routes[name];

            On("GET", "Breeding", c => Many(Outs(R("Breeding"), Rows(R("Breeding"), null)
                .Where(b => c.Arg(0) == "" || Live("ChickenIn", c.Arg(0)).Any(i => Eq(S(i, "BreedingGuid"), S(b, "Guid")))), c)));

            On("GET", "ChickenInByFarm", c => Many(Outs(R("ChickenIn"), Sorted(Houses(c.Arg(0)).SelectMany(h => Live("ChickenIn", S(h, "Guid"))), "-TransactionDate"), c)));

            On("GET", "ChickenTransaction", c =>
            {
                var house = c.Arg(0);
                var start = LotStart(house);
                var moves = Live("ChickenIn", house).Select(x => new Move(Dt(x, "TransactionDate"), D(x, "NoChickenIn"), 0, 0, 0))
                    .Concat(Live("ChickenRemoval", house).Select(x => new Move(Dt(x, "TransactionDate"), 0, D(x, "NoOfDead"), D(x, "NoOfRemoval"), 0)))
                    .Concat(Sold(house).Select(x => new Move(Dt(x, "TransactionDate"), 0, 0, 0, D(x, "TotalQuantity"))))
                    .Where(m => m.Day != null).GroupBy(m => m.Day.Value.Date).OrderBy(g => g.Key);
                var rows = new List<JsonObject>();
                double remaining = 0;
                foreach (var g in moves)
                {
                    remaining += g.Sum(m => m.In - m.Dead - m.Removal - m.Sold);
                    rows.Add(new JsonObject
                    {
                        ["TransactionDate"] = g.Key.ToString("s"), ["DayOld"] = DayOld(start, g.Key), ["TotalIn"] = (int)g.Sum(m => m.In),
                        ["TotalDead"] = (int)g.Sum(m => m.Dead), ["TotalRemoval"] = (int)g.Sum(m => m.Removal), ["TotalSold"] = (int)g.Sum(m => m.Sold),
                        ["TotalRemaining"] = (int)remaining
                    });
                }
                rows.Reverse();
                return Many(rows);
            });

            On("GET", "ActiveEmployees", c => Many(Outs(R("Employee"), Rows(R("Employee"), c.Arg(0)).Where(x => B(x, "IsStillWork")), c)));
            On("GET", "InactiveEmployees", c => Many(Outs(R("Employee"), Rows(R("Employee"), c.Arg(0)).Where(x => !B(x, "IsStillWork")), c)));

            On("GET", "FeedList", c =>
            {
                int.TryParse(c.Arg(0), out var skip);
                var key = c.Arg(1);
                bool Has(JsonObject o, string f) => S(o, f)?.Contains(key, StringComparison.OrdinalIgnoreCase) == true;
                return Many(Outs(R("FeedList"), Rows(R("FeedList"), null).Where(f => key == "" || Has(f, "FeedName") || Has(f, "FeedCode")).Skip(skip).Take(PageSize), c));
            });

            On("GET", "WaterQuality", c =>
            {
                int.TryParse(c.Arg(1), out var skip);
                return Many(Outs(R("WaterQuality"), Rows(R("WaterQuality"), c.Arg(0)).Skip(skip).Take(PageSize), c));
            });

            On("GET", "FeedInventory", c => Many(
                Coll("FeedIn").Where(x => OfHouse(x, c.Arg(0))).Select(x => (Rec: x, In: true))
                .Concat(Coll("FeedOut").Where(x => OfHouse(x, c.Arg(0))).Select(x => (Rec: x, In: false)))
                .GroupBy(m => S(m.Rec, "FeedGuid") ?? "")
                .Select(g =>
                {
                    var feed = Find("FeedList", g.Key);
                    return new JsonObject
                    {
                        ["FeedGuid"] = g.Key, ["FeedCode"] = S(feed, "FeedCode") ?? S(g.First().Rec, "FeedCode"), ["FeedName"] = S(feed, "FeedName"),
                        ["TotalInKg"] = g.Where(m => m.In).Sum(m => D(m.Rec, "TotalWeight")), ["TotalOutKg"] = g.Where(m => !m.In).Sum(m => D(m.Rec, "TotalWeight"))
                    };
                }).OrderBy(o => S(o, "FeedCode"))));

            On("GET", "DisinfectantUse", c => Many(Outs(R("DisinfectantUse"), Rows(R("DisinfectantUse"), c.Arg(0)), c with { Lang = c.Arg(1) == "" ? c.Lang : c.Arg(1) })));

            On("GET", "DisinfectantUseByDisinfectionTagert", c =>
            {
                var houses = Houses(c.Arg(0)).Select(h => S(h, "Guid")).ToList();
                var last = Sorted(Coll("DisinfectantUse").Where(x => houses.Any(h => OfHouse(x, h)) && S(x, "DisinfectionTagertId") == c.Arg(1)), "-EventDate").FirstOrDefault();
                return Ok(last == null ? new JsonObject() : Out(R("DisinfectantUse"), last, c));
            });

            On("GET", "ChickenSoldConfirmationList", c =>
            {
                var farms = FarmsOf(S(c.User, "UserGuid")).ToList();
                var houses = farms.SelectMany(f => Houses(S(f, "FarmGuid"))).ToList();
                return Many(Sorted(Coll("ChickenSold"), "-TransactionDate").Where(x => S(x, "ConfirmationStatusId") == c.Arg(0)).Select(x =>
                {
                    var house = houses.FirstOrDefault(h => OfHouse(x, S(h, "Guid")));
                    if (house == null)
                        return null;
                    var o = Out(R("ChickenSold"), x, c);
                    o["EventDate"] = S(x, "TransactionDate");
                    o["TotalPrice"] = x["TotalRevenue"]?.DeepClone();
                    o["FarmName"] = S(farms.First(f => Eq(S(f, "FarmGuid"), S(house, "FarmGuid"))), "FarmName");
                    o["SlaughterhouseName"] = S(o, "SlaughterHouseName");
                    return o;
                }).Where(o => o != null));
            });
            foreach (var (name, status) in new[] { ("ConfirmChickenSold", 2), ("RejectChickenSold", 3) })
                On("PUT", name, c =>
                {
                    if (Find("ChickenSold", c.Arg(0)) is not JsonObject sale)
                        return NotFound;
                    sale["ConfirmationStatusId"] = status;
                    return Many([]);
                });

            On("GET", "MedicationByType", c => Many(Outs(R("Medication"), Rows(R("Medication"), c.Arg(0)).Where(x => S(x, "MedicationTypeId") == c.Arg(1)), c)));
            On("GET", "VaccineScheduleListByFarmGuid", c => Many(Outs(R("VaccineSchedule"), Rows(R("VaccineSchedule"), c.Arg(0)), c)));
            On("GET", "VaccineScheduleByGuid", c => Ok(Find("VaccineSchedule", c.Arg(0)) is JsonObject v ? Out(R("VaccineSchedule"), v, c) : new JsonObject()));
        }

        #endregion
    }
}
