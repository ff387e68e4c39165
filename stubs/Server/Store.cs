// Stands in for the back-end's data layer: seeded users, farms and master data, and one generic CRUD over JSON records per route.
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace Server
{
    public partial class Store
    {
        /// <summary>
        /// Builds every collection from the seed text: the seed's arrays become the user, farm and
        /// code lists, and each entry under Records becomes a case-insensitive collection in _db.
        /// Each Route gets a GET list handler and, unless Crud is false, POST, PUT and DELETE
        /// handlers, all stored under "METHOD Name" keys. Handlers registered later by the Map
        /// methods replace any earlier one with the same key. Lists are filtered on the first path
        /// argument, with a house guid resolved to its farm for farm-keyed routes, and rows
        /// archived with _Closed are hidden on Lot routes. Out copies a record without its
        /// underscore-prefixed fields and adds the names it looks up. PUT carries the stored
        /// record's underscore fields and Keep fields over into the new body. Eq never matches a
        /// null or empty guid. Sorting compares numbers, dates or lowercased text, and falls back
        /// to an ordinal string comparison when the two keys have different types. The store is
        /// only used while Handle holds its lock.
        /// </summary>
        public static readonly JsonNodeOptions NodeOptions = new() { PropertyNameCaseInsensitive = true };
        const int PageSize = 20;

        #region State

        readonly JsonObject _seed;
        readonly List<JsonObject> _users, _farms, _farmUsers, _codes;
        readonly Dictionary<string, List<JsonObject>> _db = new(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, byte[]> _images = new(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, JsonObject> _tokens = new();
        readonly Dictionary<string, Func<Ctx, Reply>> _handlers = new(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Route> _routes = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// A record route: Key = field(s) holding the house/farm guid the list GET filters on ("A|B" = either),
        /// Sort = field ("-" = descending), Looks = "Target=Collection.ForeignKey.Field" or "Target=@MasterList.IdField",
        /// Lot = archived when the house's lot is closed, Keep = server-owned fields a PUT keeps.
        /// </summary>
        sealed record Route(string Name, string Key = "", string Sort = "")
        {
            public string[] Keys => Key == "" ? [] : Key.Split('|');
            public bool Lot { get; init; }
            public bool Crud { get; init; } = true;
            public string[] Looks { get; init; } = [];
            public string[] Keep { get; init; } = [];
            public Func<JsonObject, bool> Where { get; init; }
            public Action<JsonObject, JsonObject, Ctx> OnSave { get; init; }
            public Action<JsonObject, JsonObject, Ctx> OnOut { get; init; }
        }

        public Store(string seedJson)
        {
            _seed = Parse(seedJson);
            List<JsonObject> Seed(string name) => _seed[name].AsArray().Select(n => Parse(n.ToJsonString())).ToList();
            _users = Seed("Users");
            _farms = Seed("Farms");
            _farmUsers = Seed("PoultryFarm_User");
            _codes = Seed("InvitationCodes");
            foreach (var (name, rows) in _seed["Records"].AsObject())
                _db[name] = rows.AsArray().Select(n => Parse(n.ToJsonString())).ToList();

            foreach (var r in Routes())
            {
                var route = r with { Looks = r.Keys.Where(k => k.EndsWith("HouseGuid")).Select(k => $"HouseName=House.{k}.HouseName").Concat(r.Looks).ToArray() };
                _routes[r.Name] = route;
                On("GET", r.Name, c => Many(Outs(route, Rows(route, route.Keys.Length == 0 ? null : c.Arg(0)), c)));
                if (!r.Crud)
                    continue;
                On("POST", r.Name, c => Post(route, c));
                On("PUT", r.Name, c => Put(route, c));
                On("DELETE", r.Name, c => Coll(route.Name).RemoveAll(x => Eq(S(x, "Guid"), c.Arg(0))) > 0 ? Ok(new JsonObject()) : NotFound);
            }
            MapAccount();
            MapFarm();
            MapRecords();
            MapReports();
        }

        Route[] Routes() =>
        [
            new("ChickenIn", "HouseGuid", "-TransactionDate") { Lot = true, Looks = ["Supplier=BreedingSupplier.BreedingSupplierGuid.BreedingSupplierName", "BreedingName=Breeding.BreedingGuid.BreedingName"] },
            new("ChickenRemoval", "HouseGuid", "-TransactionDate") { Lot = true },
            new("ChickenSold", "HouseGuid", "-TransactionDate")
            {
                Lot = true, Keep = ["ConfirmationStatusId"], OnSave = SaveImages,
                Looks = ["BreedingName=Breeding.BreedingGuid.BreedingName", "SlaughterHouseName=SlaughterHouse.SlaughterHouseGuid.SlaughterHouseName"],
                OnOut = (o, x, c) => o["OrderImages"] = new JsonArray((x["_Images"] as JsonArray ?? []).Select(n => (JsonNode)$"{c.Host}/images/{V(n)}").ToArray())
            },
            new("ChickenWeight", "HouseGuid", "-EventDate") { Lot = true, Looks = ["BreedingName=Breeding.BreedingGuid.BreedingName"] },
            new("CleanWaterLine", "HouseGuid", "-EventDate"),
            new("DisinfectantChange", "FarmHouseGuid", "-EventDate") { Looks = ["DisinfectantLotNumber=DisinfectantLot.DisinfectantLotGuid.LotNumber", "DisinfectantName=DisinfectantLot.DisinfectantLotGuid.DisinfectantName"] },
            new("EnterHouseDisinfection", "HouseGuid", "-EventDate"),
            new("ExpenseTransaction", "FarmHouseGuid") { Lot = true, Looks = ["ExpenseName=Expense.ExpenseGuid.ExpenseName"] },
            new("FeedBack", "FarmHouseGuid") { Looks = ["FarmHouseName=House.FarmHouseGuid.HouseName"] },
            new("FeedIn", "FarmHouseGuid", "-EventDate") { Looks = ["FeedCode=FeedList.FeedGuid.FeedCode", "FeedName=FeedList.FeedGuid.FeedName"] },
            new("FeedOut", "FarmHouseGuid", "-EventDate") { Lot = true, Looks = ["FeedCode=FeedList.FeedGuid.FeedCode", "FeedName=FeedList.FeedGuid.FeedName"] },
            new("FeedPriceStandard", "FarmGuid", "-CreatedDate")
            {
                Keep = ["CreatedDate"], Looks = ["FeedCode=FeedList.FeedGuid.FeedCode", "FeedName=FeedList.FeedGuid.FeedName"],
                OnSave = (x, old, c) => { if (old == null) x["CreatedDate"] = DateTime.Now.ToString("s"); }
            },
            new("Breeding", "", "BreedingName"),
            new("BreedingSupplier", "", "BreedingSupplierName"),
            new("Expense", "", "ExpenseName"),
            new("FeedSupplier", "", "FeedSupplierName"),
            new("FeedList", "", "FeedName") { Looks = ["FeedSupplier=FeedSupplier.FeedSupplierGuid.FeedSupplierName"], OnOut = (o, x, c) => o["IsCDN"] = false },
            new("Disinfectant", "PoutryFarmGuid|FarmGuid", "DisinfectantName"),
            new("DisinfectantLot", "FarmGuid|PoutryFarmGuid", "LotNumber") { Looks = ["DisinfectantName=Disinfectant.DisinfectantGuid.DisinfectantName"] },
            new("DisinfectantUse", "FarmHouseGuid|HouseGuid", "-EventDate")
            {
                Looks = ["DisinfectantLotNumber=DisinfectantLot.DisinfectantLotGuid.LotNumber", "DisinfectantName=DisinfectantLot.DisinfectantLotGuid.DisinfectantName", "DisinfectionTagerName=@DisinfectantTargets.DisinfectionTagertId"]
            },
            new("WaterQuality", "FarmHouseGuid", "-EventDate"),
            new("Employee", "HouseGuid", "FullName"),
            new("VaccineSchedule", "FarmGuid", "DayOld") { Looks = ["MedicationName1=Medication.MedicationGuid1.MedicationName", "MedicationName2=Medication.MedicationGuid2.MedicationName", "MedicationName3=Medication.MedicationGuid3.MedicationName"] },
            new("HouseClean", "HouseGuid|FarmHouseGuid", "-EventDate")
            {
                Looks = ["DisinfectantLotNumber=DisinfectantLot.DisinfectantLotGuid.LotNumber", "DisinfectantName=DisinfectantLot.DisinfectantLotGuid.DisinfectantName"]
            },
            new("Medication", "FarmGuid|PoutryFarmGuid", "MedicationName"),
            new("MedicationLot", "FarmGuid|PoutryFarmGuid", "LotNumber") { Where = x => !B(x, "IsFinished"), Looks = ["MedicationName=Medication.MedicationGuid.MedicationName"] },
            new("MedicationUse", "HouseGuid|FarmHouseGuid", "-EventDate")
            {
                Looks = ["MedicationLotNumber=MedicationLot.MedicationLotGuid.LotNumber", "MedicationName=MedicationLot.MedicationLotGuid.MedicationName"],
                // A use of n days is one record per day, as the app's list shows it after adding.
                OnSave = (x, old, c) => Coll("MedicationUse").AddRange(Enumerable.Range(1, old == null ? Math.Max(0, (int)D(x, "UsingPeriod_Days") - 1) : 0)
                    .Select(i => { var d = x.DeepClone().AsObject(); d["Guid"] = Guid.NewGuid().ToString(); d["EventDate"] = Dt(x, "EventDate")?.AddDays(i).ToString("s"); return d; })),
                OnOut = (o, x, c) => o["CanEdit"] = !B(Find("MedicationLot", S(x, "MedicationLotGuid")), "IsFinished")
            },
            new("Vehicle", "PoutryFarmGuid|FarmGuid", "VehicleName") { Looks = ["VehicleTypeName=@VehicleTypes.VehicleTypeId"] },
            new("SlaughterHouse", "", "SlaughterHouseName") { Crud = false },
        ];

        #endregion

        #region Generic CRUD

        public Reply Dispatch(string method, string name, Ctx c) =>
            _handlers.TryGetValue($"{method} {name}", out var handler) ? handler(c) : NotFound;

        public JsonObject UserOfToken(string token) => _tokens.GetValueOrDefault(token);

        void On(string method, string name, Func<Ctx, Reply> handler) => _handlers[$"{method} {name}"] = handler;

        Reply Post(Route r, Ctx c)
        {
            var rec = c.Body ?? throw new FormatException();
            rec["Guid"] = Guid.NewGuid().ToString();
            r.OnSave?.Invoke(rec, null, c);
            Coll(r.Name).Add(rec);
            return Ok(Out(r, rec, c));
        }

        Reply Put(Route r, Ctx c)
        {
            var rec = c.Body ?? throw new FormatException();
            var list = Coll(r.Name);
            var i = list.FindIndex(x => Eq(S(x, "Guid"), S(rec, "Guid")));
            if (i < 0)
                return NotFound;
            foreach (var (k, v) in list[i].Where(p => p.Key.StartsWith('_') || r.Keep.Contains(p.Key)))
                rec[k] = v?.DeepClone();
            r.OnSave?.Invoke(rec, list[i], c);
            list[i] = rec;
            return Ok(Out(r, rec, c));
        }

        /// <summary>The route's records whose key field holds `key` (null = all), current lot only, sorted.</summary>
        IEnumerable<JsonObject> Rows(Route r, string key)
        {
            if (r.Keys.Any(k => k.EndsWith("FarmGuid")))
                key = FarmOf(key);
            return Sorted(Coll(r.Name).Where(x => (key == null || r.Keys.Any(k => Eq(S(x, k), key))) && !(r.Lot && B(x, "_Closed")) && (r.Where?.Invoke(x) ?? true)), r.Sort);
        }

        IEnumerable<JsonObject> Outs(Route r, IEnumerable<JsonObject> rows, Ctx c) => rows.Select(x => Out(r, x, c)).ToList();

        /// <summary>A copy of the stored record without server-only fields, plus the names looked up from the records it points to.</summary>
        JsonObject Out(Route r, JsonObject rec, Ctx c)
        {
            var o = new JsonObject();
            foreach (var (k, v) in rec.Where(p => !p.Key.StartsWith('_')))
                o[k] = v?.DeepClone();
            if (r == null)
                return o;
            foreach (var look in r.Looks)
            {
                var target = look.Split('=')[0];
                var p = look.Split('=')[1].Split('.');
                var value = p[0][0] == '@' ? Master(p[0].Substring(1), S(rec, p[1]), c.Lang)
                    : Find(p[0], S(rec, p[1])) is JsonObject f ? S(Out(_routes.GetValueOrDefault(p[0]), f, c), p[2]) : null;
                if (value != null)
                    o[target] = value;
            }
            r.OnOut?.Invoke(o, rec, c);
            return o;
        }

        void SaveImages(JsonObject rec, JsonObject old, Ctx c)
        {
            if (old == null)
                rec["ConfirmationStatusId"] = 1;
            if (rec["_Images"] is not JsonArray names)
                rec["_Images"] = names = new JsonArray();
            foreach (var file in (rec["NewImages"] as JsonArray ?? []).OfType<JsonObject>())
            {
                var ext = Path.GetExtension(S(file, "FileName") ?? "");
                var name = Guid.NewGuid().ToString("N") + (ext == "" ? ".jpg" : ext);
                _images[name] = Convert.FromBase64String(S(file, "Base64Content") ?? "");
                names.Add(name);
            }
            rec.Remove("NewImages");
            rec.Remove("OrderImages");
        }

        #endregion

        #region Helpers

        static JsonObject Parse(string json) => JsonNode.Parse(json, NodeOptions).AsObject();
        static Reply Ok(JsonNode node) => new(200, node);
        static Reply Many(IEnumerable<JsonNode> rows) => new(200, new JsonArray(rows.ToArray()));
        public static Reply Err(int status, string key) => new(status, new JsonObject { ["Errors"] = new JsonArray(key) });
        static Reply NotFound => Err(404, "str_RecordNotFound");

        List<JsonObject> Coll(string name) => _db.TryGetValue(name, out var list) ? list : _db[name] = new List<JsonObject>();
        JsonObject Find(string coll, string guid) => Coll(coll).FirstOrDefault(x => Eq(S(x, "Guid"), guid));
        IEnumerable<JsonObject> Houses(string farm) => Sorted(Coll("House").Where(h => Eq(S(h, "FarmGuid"), farm)), "HouseName");
        string FarmOf(string key) => S(Find("House", key), "FarmGuid") ?? key;
        IEnumerable<JsonObject> FarmsOf(string userGuid) =>
            _farms.Where(f => _farmUsers.Any(l => Eq(S(l, "UserGuid"), userGuid) && Eq(S(l, "FarmGuid"), S(f, "FarmGuid"))));

        static bool OfHouse(JsonObject x, string house) => Eq(S(x, "HouseGuid"), house) || Eq(S(x, "FarmHouseGuid"), house);

        /// <summary>The house's records of the current lot (not archived by a lot close).</summary>
        IEnumerable<JsonObject> Live(string coll, string house) => Coll(coll).Where(x => OfHouse(x, house) && !B(x, "_Closed"));

        static string Lang(string lang) => lang != null && lang.StartsWith("vi", StringComparison.OrdinalIgnoreCase) ? "vi-VN" : "en-US";

        string Master(string list, string id, string lang) =>
            (_seed["MasterData"][list] as JsonArray ?? []).OfType<JsonObject>().FirstOrDefault(m => S(m, "Id") == id) is JsonObject m ? S(m, Lang(lang)) : null;

        static JsonObject Pick(JsonObject x, params string[] fields)
        {
            var o = new JsonObject();
            foreach (var f in fields)
                o[f] = x[f]?.DeepClone();
            return o;
        }

        static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
        static bool Eq(string a, string b) => !string.IsNullOrEmpty(a) && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        static string V(JsonNode n) => n is JsonValue v ? (v.TryGetValue<string>(out var s) ? s : v.ToJsonString()) : null;
        static string S(JsonObject o, string f) => V(o?[f]);
        static bool B(JsonObject o, string f) => o?[f] is JsonValue v && (v.TryGetValue<bool>(out var b) ? b : S(o, f) == "true");

        static double D(JsonObject o, string f) =>
            o?[f] is JsonValue v && (v.TryGetValue<double>(out var d) || double.TryParse(S(o, f), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) ? d : 0;

        static DateTime? Dt(JsonObject o, string f) =>
            DateTimeOffset.TryParse(S(o, f), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var t) ? t.DateTime : null;

        static IComparable SortKey(JsonObject o, string f)
        {
            var s = S(o, f);
            if (s == null) return "";
            if (o[f] is JsonValue v && v.TryGetValue<double>(out var d)) return d;
            if (s.Length >= 10 && s[4] == '-' && Dt(o, f) is DateTime t) return t;
            return s.ToLowerInvariant();
        }

        static readonly Comparer<IComparable> _order = Comparer<IComparable>.Create((a, b) => a.GetType() == b.GetType() ? a.CompareTo(b) : string.CompareOrdinal(a.ToString(), b.ToString()));

        static IEnumerable<JsonObject> Sorted(IEnumerable<JsonObject> rows, string sort)
        {
            if (sort == "")
                return rows;
            var f = sort.TrimStart('-');
            return sort[0] == '-' ? rows.OrderByDescending(x => SortKey(x, f), _order) : rows.OrderBy(x => SortKey(x, f), _order);
        }

        #endregion
    }
}
