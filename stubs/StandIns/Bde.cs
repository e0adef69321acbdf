// Stand-in for the ERP integration service "BDE" (paths /bde/<service>, the URLs of the local MstBDEUrl rows).
// Every call is applied to the ERP stand-in database (eXtend) and answered from it: rental contract headers and
// lines, a unit's current transaction, return-office and rental-status changes, meter readings, quick-added
// units, inspection details (cycle counts, submitted inspections) and service orders. XML in, XML out for the
// rental and quick-add calls; JSON for meters, inspection details and service orders.
using System.Text.Json.Nodes;
using System.Xml.Linq;
using MySqlConnector;

namespace StandIns
{
    public static class Bde
    {
        static string Conn => "Server=127.0.0.1;Port=" + (Environment.GetEnvironmentVariable("EIP_DB_PORT") ?? "3306")
            + ";Database=eXtend;User ID=einspection;Password=einspection;";

        public static void Map(WebApplication app)
        {
            app.MapPost("/bde/RentalOrderHistory", async (HttpRequest r) => Xml(RentalOrderHistory(await Read(r))));
            app.MapPost("/bde/RentalContractLines", async (HttpRequest r) => Xml(RentalContractLines(await Read(r))));
            app.MapPost("/bde/EquipmentTransaction", async (HttpRequest r) => Xml(EquipmentTransaction(await Read(r))));
            app.MapPost("/bde/RentalOfficeUpdation", async (HttpRequest r) => Xml(RentalOfficeUpdation(await Read(r))));
            app.MapPost("/bde/UpdateRCStatus", async (HttpRequest r) => Xml(UpdateRCStatus(await Read(r), r.Query["Company"])));
            app.MapPost("/bde/QuickAddEquipment", async (HttpRequest r) => Xml(QuickAddEquipment(await Read(r), r.Query["Company"])));
            app.MapPost("/bde/MeterUpdation", async (HttpRequest r) => Json(MeterUpdation(await Read(r), r.Query["Company"])));
            app.MapPost("/bde/CreateInspDetail", async (HttpRequest r) => Json(CreateInspDetail(await Read(r), r.Query["Company"])));
            app.MapPost("/bde/EnabledWOA", async (HttpRequest r) => Json(CreateServiceOrder(await Read(r), r.Query["Company"])));
        }

        static async Task<string> Read(HttpRequest r) => await new StreamReader(r.Body).ReadToEndAsync();
        static IResult Xml(XElement x) => Results.Text(x.ToString(SaveOptions.DisableFormatting), "application/xml");
        static IResult Json(JsonNode x) => Results.Text(x.ToJsonString(), "application/json");
        static string V(XElement x, string name) => x.Descendants().FirstOrDefault(e => e.Name.LocalName == name)?.Value ?? "";
        static XElement E(string name, object value) => new XElement(name, value ?? "");

        static List<Dictionary<string, object>> Query(string sql, params (string, object)[] args)
        {
            using var c = new MySqlConnection(Conn);
            c.Open();
            using var cmd = new MySqlCommand(sql, c);
            foreach (var (n, v) in args) cmd.Parameters.AddWithValue(n, v ?? DBNull.Value);
            using var reader = cmd.ExecuteReader();
            var rows = new List<Dictionary<string, object>>();
            while (reader.Read())
                rows.Add(Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, i => reader.IsDBNull(i) ? null : reader.GetValue(i)));
            return rows;
        }

        static long Exec(string sql, params (string, object)[] args)
        {
            using var c = new MySqlConnection(Conn);
            c.Open();
            using var cmd = new MySqlCommand(sql, c);
            foreach (var (n, v) in args) cmd.Parameters.AddWithValue(n, v ?? DBNull.Value);
            cmd.ExecuteNonQuery();
            return cmd.LastInsertedId;
        }

        static string Date(object d) => d == null ? "" : ((DateTime)d).ToString("yyyy-MM-dd");

        static XElement RentalOrderHistory(string body)
        {
            var x = XElement.Parse(body);
            var rows = Query("SELECT * FROM RentalContract WHERE Company = @c AND ContractNo = @n AND (@p = '' OR CustomerCode = @p)",
                ("@c", V(x, "company")), ("@n", V(x, "orderNo")), ("@p", V(x, "businessPartner")));
            if (rows.Count == 0)
                return new XElement("GetRentalSalesOrderResponse", E("ErrorMessage", "Rental contract " + V(x, "orderNo") + " not found"), E("isError", "true"));
            var c = rows[0];
            return new XElement("GetRentalSalesOrderResponse",
                new XElement("ESAOrderHistory", E("businessPartner", c["CustomerCode"]), E("company", c["Company"]), E("totalRecords", 1),
                    E("orderNo", c["ContractNo"]), E("status", c["Status"]),
                    new XElement("rentalContract", E("contractNo", c["ContractNo"]), E("startDate", Date(c["StartDate"])),
                        E("endDate", Date(c["EndDate"])), E("status", c["Status"]))),
                E("isError", "false"));
        }

        static XElement RentalContractLines(string body)
        {
            var x = XElement.Parse(body);
            string company = V(x, "companyNumber"), contract = V(x, "orderNumber");
            var rows = Query(@"SELECT l.*, e.SerialNo, m.ModelCode, m.ModelDesc, m.ManufacturerCode FROM RentalContractLine l
                LEFT JOIN Equipment e ON e.Company = l.Company AND e.UnitNo = l.UnitNo
                LEFT JOIN Model m ON m.Company = e.Company AND m.ModelCode = e.ModelCode
                WHERE l.Company = @c AND l.ContractNo = @n AND (@s = 0 OR l.SetNo = @s) ORDER BY l.SetNo, l.PositionNo",
                ("@c", company), ("@n", contract), ("@s", int.TryParse(V(x, "setNumber"), out var s) ? s : 0));
            if (rows.Count == 0)
                return new XElement("FetchRentalContractLines", E("ErrorMessage", "No lines on rental contract " + contract), E("isError", "true"));
            var lines = rows.Select(l => new XElement("RentalContractLine",
                E("rentalPositionNumber", l["PositionNo"]), E("rentalSequenceNumber", l["SequenceNo"]), E("rentalLineType", l["LineType"]),
                E("rentalUnitNumber", l["UnitNo"]), E("rentalUnitDescription", l["ModelDesc"]), E("rentalSerialNumber", l["SerialNo"]),
                E("rentalModelCode", l["ModelCode"]), E("rentalModelDescription", l["ModelDesc"]), E("rentalManufacturer", l["ManufacturerCode"]),
                E("rentalChargeCode", l["ChargeCode"]), E("rentalAmount", l["Amount"]), E("rentalStartDate", Date(l["StartDate"])),
                E("rentalEndDate", Date(l["EndDate"])), E("rentalStatus", l["LineStatus"])));
            return new XElement("FetchRentalContractLines",
                new XElement("FetchRentalContractLinesResponse", new XElement("DataArea", new XElement("ESAOrderLines",
                    E("orderNumber", contract), E("companyNumber", company), E("totalRecords", rows.Count), new XElement("ESAOrderLines", lines)))),
                E("isError", "false"));
        }

        static XElement EquipmentTransaction(string body)
        {
            var x = XElement.Parse(body);
            var rows = Query(@"SELECT e.Company, e.UnitNo, e.CurrentOffice, COALESCE(c.CustomerCode, e.CustomerCode) AS Customer,
                    COALESCE(l.LineStatus, '') AS LineStatus, IF(l.ContractNo IS NULL, 'None', 'Rental') AS Trans
                FROM Equipment e
                LEFT JOIN RentalContractLine l ON l.Company = e.Company AND l.UnitNo = e.UnitNo AND l.LineStatus <> 'Returned'
                LEFT JOIN RentalContract c ON c.Company = l.Company AND c.ContractNo = l.ContractNo
                WHERE e.Company = @c AND e.UnitNo = @u", ("@c", V(x, "Company")), ("@u", V(x, "EquipmentNumber")));
            if (rows.Count == 0)
                return new XElement("getEquipmentTransactionDetailsResponse", new XElement("INSPResponse"),
                    E("ErrorMessage", "Unit " + V(x, "EquipmentNumber") + " not found"), E("isError", "true"));
            return new XElement("getEquipmentTransactionDetailsResponse", new XElement("INSPResponse", rows.Select(t =>
                new XElement("INSPEquipmentTransaction", E("Company", t["Company"]), E("EquipmentNumber", t["UnitNo"]),
                    E("EquipmentTransaction", t["Trans"]), E("LocationAddress", t["CurrentOffice"]), E("EquipmentLineStatus", t["LineStatus"]),
                    E("Customer", t["Customer"]), E("Response", "OK")))), E("isError", "false"));
        }

        static XElement RentalOfficeUpdation(string body)
        {
            var x = XElement.Parse(body);
            string company = V(x, "CompanyNo"), office = V(x, "ReturnOffice"), error = "";
            if (Query("SELECT 1 FROM EquipmentOffice WHERE Company = @c AND EQOfficeCode = @o", ("@c", company), ("@o", office)).Count == 0)
                error = "Return office " + office + " does not exist";
            else if (Query("SELECT 1 FROM RentalContractLine WHERE Company = @c AND ContractNo = @n AND SetNo = @s AND PositionNo = @p AND UnitNo = @u",
                    ("@c", company), ("@n", V(x, "RentalContract")), ("@s", V(x, "Set")), ("@p", V(x, "Position")), ("@u", V(x, "UnitNo"))).Count == 0)
                error = "Unit " + V(x, "UnitNo") + " is not on position " + V(x, "Position") + " of rental contract " + V(x, "RentalContract");
            else
                Exec("UPDATE RentalContractLine SET RentalOfficeCode = @o WHERE Company = @c AND ContractNo = @n AND SetNo = @s AND PositionNo = @p",
                    ("@o", office), ("@c", company), ("@n", V(x, "RentalContract")), ("@s", V(x, "Set")), ("@p", V(x, "Position")));
            return new XElement("ReturnOfficeUpdateResponse", E("CompanyNo", company),
                new XElement("RentalContractDetails", E("RentalContract", V(x, "RentalContract")), E("UnitNo", V(x, "UnitNo")), E("Set", V(x, "Set")),
                    E("Position", V(x, "Position")), E("ReturnOffice", office), E("Status", error == "" ? "Success" : "Failed"), E("ErrorMessage", error)));
        }

        // Check-out (Linked to Delivery -> Delivered) asks first when the unit is not at the delivery office (question
        // tdext0012, answered Yes/No in the answer stack); check-in (Delivered -> Returned) sets the return date.
        static XElement UpdateRCStatus(string body, string company)
        {
            var x = XElement.Parse(body);
            string contract = V(x, "rentContNo"), unit = V(x, "unit"), stack = V(x, "answer");
            string oldStatus = "", newStatus = "", mesg = "", questionCode = "", question = "", inspectionNo = "";
            var rows = Query(@"SELECT l.*, e.CurrentOffice, c.DeliveryOffice FROM RentalContractLine l
                JOIN RentalContract c ON c.Company = l.Company AND c.ContractNo = l.ContractNo
                JOIN Equipment e ON e.Company = l.Company AND e.UnitNo = l.UnitNo
                WHERE l.Company = @c AND l.ContractNo = @n AND l.UnitNo = @u AND l.LineStatus <> 'Returned'", ("@c", company), ("@n", contract), ("@u", unit));
            if (rows.Count == 0)
                mesg = "Unit " + unit + " has no open line on rental contract " + contract;
            else
            {
                var line = rows[0];
                oldStatus = newStatus = (string)line["LineStatus"];
                bool checkOut = oldStatus == "Linked to Delivery";
                if (checkOut && (string)line["CurrentOffice"] != (string)line["DeliveryOffice"] && !stack.Contains("tdext0012-Yes"))
                {
                    if (stack.Contains("tdext0012-No"))
                        mesg = "Units are not located at the Delivery Office.Continue?=No";
                    else
                    {
                        questionCode = "tdext0012";
                        question = "Units are not located at the Delivery Office. Continue?";
                    }
                }
                else
                {
                    newStatus = checkOut ? "Delivered" : "Returned";
                    Exec(@"UPDATE RentalContractLine SET LineStatus = @s, EndDate = IF(@s = 'Returned' AND @d <> '', @d, EndDate)
                        WHERE Company = @c AND ContractNo = @n AND SetNo = @set AND PositionNo = @p",
                        ("@s", newStatus), ("@d", V(x, "returnDate")), ("@c", company), ("@n", contract), ("@set", line["SetNo"]), ("@p", line["PositionNo"]));
                    Exec("UPDATE Equipment SET PhysicalStatus = @ps WHERE Company = @c AND UnitNo = @u",
                        ("@ps", checkOut ? "on rent" : "available"), ("@c", company), ("@u", unit));
                    inspectionNo = Exec(@"INSERT INTO InspectionQueue (Company, UnitNo, Type, Origin, Employee, OrderNumber, CreatedOn)
                        VALUES (@c, @u, @t, 3, @e, @n, NOW())", ("@c", company), ("@u", unit), ("@t", checkOut ? 4 : 1), ("@e", V(x, "employeeCode")), ("@n", contract)).ToString();
                }
            }
            var status = new XElement("RentalContractLinesStatus", E("rentContNo", contract), E("unit", unit), E("oldStatus", oldStatus),
                E("newStatus", newStatus), E("mesg", mesg), E("employeeCode", V(x, "employeeCode")), E("questionCode", questionCode),
                E("question", question), E("answer", stack));
            if (inspectionNo != "")
                status.Add(new XElement("inspectionDetails", new XElement("inspectionDetails", E("unitNo", unit), E("inspectionNo", inspectionNo))));
            return new XElement("changeStatusOfRentalLines", new XElement("changeStatusOfRentalLinesResponse", new XElement("DataArea", status)));
        }

        static XElement QuickAddEquipment(string body, string company)
        {
            var x = XElement.Parse(body);
            var model = Query("SELECT * FROM Model WHERE Company = @c AND ModelCode = @m", ("@c", company), ("@m", V(x, "model")));
            if (model.Count == 0)
                return new XElement("quickAddEquipmentResponse", E("error", "Model " + V(x, "model") + " does not exist"));
            if (Query("SELECT 1 FROM Customer WHERE Company = @c AND CustomerId = @cu", ("@c", company), ("@cu", V(x, "customer"))).Count == 0)
                return new XElement("quickAddEquipmentResponse", E("error", "Customer " + V(x, "customer") + " does not exist"));
            if (Query("SELECT 1 FROM Equipment WHERE Company = @c AND SerialNo = @s", ("@c", company), ("@s", V(x, "serialNo"))).Count > 0)
                return new XElement("quickAddEquipmentResponse", E("error", "Serial number " + V(x, "serialNo") + " is already in use"));
            var next = Query("SELECT COALESCE(MAX(CAST(SUBSTRING(UnitNo, 2) AS UNSIGNED)), 0) + 1 AS N FROM Equipment WHERE Company = @c AND UnitNo LIKE 'U%'", ("@c", company))[0]["N"];
            var office = Query("SELECT EQOfficeCode FROM EquipmentOffice WHERE Company = @c ORDER BY EQOfficeCode", ("@c", company)).Select(o => o["EQOfficeCode"]).FirstOrDefault() ?? "";
            var m = model[0];
            string unit = "U" + next;
            Exec(@"INSERT INTO Equipment (Company, UnitNo, SerialNo, BarcodeNo, ModelCode, Description, PhysicalStatus, Status, CustomerCode,
                CustMachine, OwnerOffice, CurrentOffice, Source, CreatedBy) VALUES (@c, @u, @s, @b, @m, @d, 'available', 'Active', @cu, @cm, @o, @o, @src, @usr)",
                ("@c", company), ("@u", unit), ("@s", V(x, "serialNo")), ("@b", "BC" + next), ("@m", m["ModelCode"]), ("@d", m["ModelDesc"]),
                ("@cu", V(x, "customer")), ("@cm", V(x, "custMachine")), ("@o", office), ("@src", V(x, "source")), ("@usr", V(x, "user")));
            return new XElement("quickAddEquipmentResponse", new XElement("DataArea", new XElement("QuickAddEquipment",
                E("customer", V(x, "customer")), E("model", m["ModelCode"]), E("serialNo", V(x, "serialNo")), E("custMachine", V(x, "custMachine")),
                E("lineOfBusiness", V(x, "lineOfBusiness")), E("user", V(x, "user")), E("source", V(x, "source")),
                new XElement("equipDetails", E("equipType", m["EquipmentType"]), E("modelCode", m["ModelCode"]), E("manuf", m["ManufacturerCode"]),
                    E("prodCatg", m["ProductCategory"]), E("desc", m["ModelDesc"]), E("ownerCurrEquipOffc", office), E("unit", unit)))));
        }

        // A reading below the current one is refused unless the meter was replaced (a new meter starts a new sequence).
        static JsonNode MeterUpdation(string body, string company)
        {
            var request = JsonNode.Parse(body);
            var q = request["submitInspRequest"]["inspectionQueue"];
            string unit = (string)q["unit"];
            int meterNo = (int)q["meterNumber"];
            double reading = (double)q["meterReading"];
            bool replaced = (int)q["meterReplaced"] == 1;
            var meter = Query("SELECT * FROM EquipmentMeter WHERE Company = @c AND UnitNo = @u AND MeterNo = @m", ("@c", company), ("@u", unit), ("@m", meterNo));
            string error = "";
            if (meter.Count == 0)
                error = "Meter " + meterNo + " is not defined for unit " + unit;
            else if (!replaced && reading < (double)meter[0]["Reading"])
                error = "Meter reading must be equal to or greater than " + meter[0]["Reading"];
            else
            {
                Exec("UPDATE EquipmentMeter SET Reading = @r, Sequence = Sequence + @n, ReadOn = NOW() WHERE Company = @c AND UnitNo = @u AND MeterNo = @m",
                    ("@r", reading), ("@n", replaced ? 1 : 0), ("@c", company), ("@u", unit), ("@m", meterNo));
                Exec(@"INSERT INTO InspectionQueue (Company, UnitNo, Type, Origin, Employee, MeterNo, MeterReading, OrderNumber, CreatedOn)
                    VALUES (@c, @u, @t, @o, @e, @m, @r, @rc, NOW())", ("@c", company), ("@u", unit), ("@t", (int)q["inspectionActivity"]),
                    ("@o", (int)q["rentalUpdate"] == 1 ? 3 : 6), ("@e", (string)q["empCode"]), ("@m", meterNo), ("@r", reading), ("@rc", (string)q["rentalContract"]));
            }
            q["processResult"] = error == "" ? 1 : 0;
            q["error"] = error;
            return new JsonObject { ["submitInspResponse"] = new JsonObject { ["inspectionQueue"] = q.DeepClone() } };
        }

        // An inspection detail of a unit; a cycle count (origin 5) also moves the unit to the office it was counted in.
        static JsonNode CreateInspDetail(string body, string company)
        {
            var q = JsonNode.Parse(body)["createInspDetailRequest"]["inspectionQueue"];
            string unit = (string)q["unitNumber"], error = "";
            if (Query("SELECT 1 FROM Equipment WHERE Company = @c AND UnitNo = @u", ("@c", company), ("@u", unit)).Count == 0)
                error = "Unit " + unit + " not found";
            else
            {
                Exec(@"INSERT INTO InspectionQueue (Company, UnitNo, Sequence, Type, Origin, Employee, CurrentOffice, OwnerOffice, CycleCountOffice,
                    MeterReading, RentReady, OrderNumber, TransactionNumber, CreatedOn) VALUES (@c, @u, @s, @t, @o, @e, @co, @oo, @cc, @mr, @rr, @on, @tn, NOW())",
                    ("@c", company), ("@u", unit), ("@s", (int)q["sequence"]), ("@t", (int)q["type"]), ("@o", (int)q["origin"]), ("@e", (string)q["employee"]),
                    ("@co", (string)q["currentOffice"]), ("@oo", (string)q["ownerOffice"]), ("@cc", (string)q["cycleCountOffice"]),
                    ("@mr", (double)q["currentMeter"]), ("@rr", (int)q["rentReady"]), ("@on", (string)q["orderNumber"]), ("@tn", (string)q["transactionNumber"]));
                if ((int)q["origin"] == 5 && !string.IsNullOrEmpty((string)q["cycleCountOffice"]))
                {
                    Exec("UPDATE Equipment SET CurrentOffice = @o WHERE Company = @c AND UnitNo = @u", ("@o", (string)q["cycleCountOffice"]), ("@c", company), ("@u", unit));
                    Exec("UPDATE CycleCountOrder SET LineStatus = 'Counted' WHERE Company = @c AND UnitNo = @u", ("@c", company), ("@u", unit));
                }
            }
            q["processResult"] = error == "" ? 1 : 0;
            q["error"] = error;
            return new JsonObject { ["createInspDetailResponse"] = new JsonObject { ["inspectionQueue"] = q.DeepClone() } };
        }

        static JsonNode CreateServiceOrder(string body, string company)
        {
            var d = JsonNode.Parse(body)["ServiceOrderDetail"];
            string unit = (string)d["UnitNo"];
            if (Query("SELECT 1 FROM Equipment WHERE Company = @c AND UnitNo = @u", ("@c", company), ("@u", unit)).Count == 0)
                d["OrderCreationErrors"] = "Unit " + unit + " not found";
            else
                d["OrderNumber"] = Exec(@"INSERT INTO ServiceOrder (Company, UnitNo, ServiceCenter, InspectionNumber, ChargeableJobCode, NonChargeableJobCode, CreatedOn)
                    VALUES (@c, @u, @sc, @i, @cj, @nj, NOW())", ("@c", company), ("@u", unit), ("@sc", (string)d["ServiceCenter"]),
                    ("@i", (string)d["InspectionNumber"]), ("@cj", (string)d["ChargeableSegmentJobCodeUID"]), ("@nj", (string)d["NonChargeableSegmentJobCodeUID"])).ToString();
            return new JsonObject { ["ServiceOrderDetail"] = d.DeepClone() };
        }
    }
}
