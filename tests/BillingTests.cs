/*
 * Checks the billing business components through their public calls, with xUnit theories for the
 * validation rules and facts that work against a database. Each database test first calls
 * TestDatabase.Create and then seeds its own rows, so no test depends on another's data. The
 * helpers at the end turn components and collections into joined strings, which lets one
 * Assert.Equal compare many fields at once. AssertValidation drives every ref-style validation
 * method in the same way.
 */
namespace Welririx.Billing.Tests
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using Welririx.Core;
    using Welririx.Core.Data;
    using Xunit;

    /// <summary>The business components of src/Billing, each test on a fresh database.</summary>
    public class BillingTests
    {
        /// <summary>
        /// Matches the signature of the DirectDebitSetup validation methods, which report through a
        /// ref message and a ref flag. A method group such as setup.ValidateAmount can then be
        /// passed straight to AssertValidation.
        /// </summary>
        private delegate Result Validation(ref string p_sReturnResult, ref bool p_bGoodToGo);

        [Theory]
        [InlineData(0, 0, ""), InlineData(10, 10, ""), InlineData(-1, 10, "INVALIDAMOUNT"), InlineData(5, -1, "INVALIDAMOUNT"), InlineData(20, 10, "INVALIDAMOUNT")]
        public void ValidateAmount(int p_iMinimum, int p_iMaximum, string p_sExpected)
        {
            // Per the rows, equal bounds pass, including 0/0. A negative minimum or maximum fails,
            // and so does a minimum above the maximum (20 over 10).
            AssertValidation(new DirectDebitSetup { MinimumAmount = p_iMinimum, MaximumAmount = p_iMaximum }.ValidateAmount, p_sExpected);
        }

        [Theory]
        [InlineData(0, 0, 0, 0, 0, ""), InlineData(2, 1, 28, 0, 0, ""), InlineData(4, 7, 14, 21, 28, ""), InlineData(5, 1, 2, 3, 4, "INVALIDCYCLES")]
        [InlineData(-1, 0, 0, 0, 0, "INVALIDCYCLES"), InlineData(2, 1, 0, 0, 0, "INVALIDCYCLES"), InlineData(2, 29, 1, 0, 0, "INVALIDCYCLES")]
        [InlineData(3, 5, 10, 5, 0, "INVALIDCYCLES")]
        public void ValidateCycles(int p_iCycles, int p_iDay1, int p_iDay2, int p_iDay3, int p_iDay4, string p_sExpected)
        {
            // Per the rows, 0 to 4 cycles are accepted and 5 or -1 are not. The days of the used
            // cycles must be set and lie in 1..28, so 2 cycles with days 1 and 0 fail, and so does
            // a first day of 29. They must also rise, so 3 cycles of 5, 10, 5 fail, while days
            // past the cycle count (the 0s in 2, 1, 28, 0, 0) are ignored.
            AssertValidation(new DirectDebitSetup { DirectDebitNumberOfCycles = p_iCycles, DirectDebitCycle1Day = p_iDay1,
                DirectDebitCycle2Day = p_iDay2, DirectDebitCycle3Day = p_iDay3, DirectDebitCycle4Day = p_iDay4 }.ValidateCycles, p_sExpected);
        }

        [Theory]
        [InlineData(false, false, "FILEDOESNOTEXIST"), InlineData(false, true, "FILEDOESNOTEXIST")]
        [InlineData(true, false, "DIRECTORYDOESNOTEXIST"), InlineData(true, true, "")]
        public void ValidateAchFormatFile(bool p_bFile, bool p_bFolder, string p_sExpected)
        {
            string l_sFile = Path.GetTempFileName(), l_sFolder = Path.GetTempPath(); // a folder is no file, a file no folder
            // Each false flag swaps in a path of the wrong kind. A missing format file is expected
            // to be reported first, even when the folder is also wrong (the false, false row).
            AssertValidation(new DirectDebitSetup { ACHFormatFile = p_bFile ? l_sFile : l_sFolder,
                ACHOutputDirectory = p_bFolder ? l_sFolder : l_sFile }.ValidateAchFormatFile, p_sExpected);
            // GetTempFileName creates a real empty file, so it is removed after the check.
            File.Delete(l_sFile);
        }

        [Fact]
        public void SavedSetup_IsFoundByTheCollectionAndLoadedByKey_ClearKeepsTheKey()
        {
            TestDatabase.Create();
            DirectDebitSetupCollection l_setups = new DirectDebitSetupCollection();
            // An empty table is expected to give success flagged IsNoDataFound, not an error.
            Result l_result = l_setups.Load();
            Assert.True(l_result.IsSuccess && l_result.IsNoDataFound);
            DirectDebitSetup l_saved = new DirectDebitSetup
            {
                DirectDebitNumberOfCycles = 3, DirectDebitCycle1Day = 5, DirectDebitCycle2Day = 12, DirectDebitCycle3Day = 19, DirectDebitCycle4Day = 26,
                IsPrenote = true, PrenoteNumberOfDays = 7, MinimumAmount = 10.5m, MaximumAmount = 250m, ExtractAmountCriteria = "BillDue",
                CombineAmount = true, ACHFormatFile = "/ach/format.txt", ACHOutputDirectory = "/ach/out"
            };
            // Key 1 stands for an unsaved setup elsewhere in these tests (the new rows at 523 and
            // 526 and the popup at 549). The first Add is expected to give a larger key and to
            // mark the setup loaded.
            Assert.True(l_saved.Add().IsSuccess && l_saved.DirectDebitSetupKey > 1 && l_saved.IsLoaded);
            l_saved.MaximumAmount = 300.25m;
            Assert.True(l_saved.Update().IsSuccess);

            l_result = l_setups.Load();
            Assert.True(l_result.IsSuccess && !l_result.IsNoDataFound);
            // Only the key is copied from the collection, so LoadByKey must fill every other value
            // from the database. That includes the 300.25 maximum written by Update.
            DirectDebitSetup l_loaded = new DirectDebitSetup { DirectDebitSetupKey = l_setups[0].DirectDebitSetupKey };
            l_result = l_loaded.LoadByKey();
            Assert.True(l_result.IsSuccess && !l_result.IsNoDataFound && l_loaded.IsLoaded && l_loaded.DirectDebitSetupKey == l_saved.DirectDebitSetupKey);
            Assert.Equal(Values(l_saved), Values(l_loaded));

            // Clear: defaults, but the key stays so that Save updates the one setup
            Assert.True(l_loaded.Clear().IsSuccess && l_loaded.IsLoaded && l_loaded.DirectDebitSetupKey == l_saved.DirectDebitSetupKey);
            Assert.Equal(Values(new DirectDebitSetup()), Values(l_loaded));
            // Saving the cleared setup and reloading the first object by key proves that the
            // defaults reached the database.
            Assert.True(l_loaded.Update().IsSuccess && l_saved.LoadByKey().IsSuccess);
            Assert.Equal(Values(new DirectDebitSetup()), Values(l_saved));
            // A single row proves that Update after Clear rewrote the existing setup instead of
            // inserting a second one.
            Assert.Equal(1L, TestDatabase.Execute("SELECT COUNT(*) FROM DirectDebitSetup"));

            // A key one past the saved one has no row. That is expected to succeed with
            // IsNoDataFound and to leave the object unloaded.
            l_loaded = new DirectDebitSetup { DirectDebitSetupKey = l_saved.DirectDebitSetupKey + 1 };
            l_result = l_loaded.LoadByKey();
            Assert.True(l_result.IsSuccess && l_result.IsNoDataFound && !l_loaded.IsLoaded);
        }

        [Fact]
        public void LoadExceptionAccounts_ListsTheAccountsOnDirectDebitWithTheStatus()
        {
            TestDatabase.Create();
            // Arguments are account number, account status, billing status and direct debit cycle.
            // A200 has no cycle and A400 is closed, so only A100 and A300 should come back.
            TestDatabase.AddAccount("A300", "Active", "Billed", 2);
            TestDatabase.AddAccount("A100", "Active", "Open", 1);
            TestDatabase.AddAccount("A200", "Active", "Open", null);
            TestDatabase.AddAccount("A400", "Closed", "Final", 3);
            DataSet l_dsAccounts = null;
            // The DataSet starts null, and the method is expected to create it through the ref
            // argument.
            Assert.True(new DirectDebitSetup().LoadExceptionAccounts("Active", ref l_dsAccounts).IsSuccess);
            DataTable l_dtAccounts = l_dsAccounts.Tables[0];
            Assert.Equal("ACCTNO|ACCTSTAT|BLNGSTAT|DIRECTDEBITCYCLENUMBER", string.Join("|", l_dtAccounts.Columns.Cast<DataColumn>()));
            // A100 comes first although it was added after A300, so the rows are expected in
            // account number order.
            Assert.Equal(new[] { "A100|Active|Open|1", "A300|Active|Billed|2" }, l_dtAccounts.Rows.Cast<DataRow>().Select(l_row => string.Join("|", l_row.ItemArray)));
        }

        [Fact]
        public void ManageBillTypeDirectDebitSetup_AddsUpdatesAndDeletesByTickAndKey()
        {
            TestDatabase.Create();
            // With no setup rows yet, these Adds are expected to get keys 2 and 3. That is why
            // bill type 11 shows key 2 in the expected output.
            int l_iKey11 = AddSetup(11, true), l_iKey12 = AddSetup(12, true);
            DataTable l_table = new DataTable { Columns = {
                { "gcBillTypeDirectDebitSetupKey", typeof(int) }, { "gcBillTypeKey", typeof(int) }, { "gcBillingFamily", typeof(int) },
                { "gcMaxAmount", typeof(decimal) }, { "gcExtractAmountCriteria", typeof(string) }, { "gcRefreshExtractAmount", typeof(bool) },
                { "gcCombineAmount", typeof(bool) }, { "gcCheckedStatus", typeof(bool) }, { "gcShowOptionMode", typeof(string) }, { "gcDefault", typeof(bool) } } };
            // Columns are key, bill type key, family, maximum, criteria, refresh, combine, ticked,
            // show mode and default. Key 1 marks a row that was never saved.
            l_table.Rows.Add(1, 10, 2, 30.5m, "BillDue", true, false, true, "Current_Only", false);        // ticked, new: add
            l_table.Rows.Add(l_iKey11, 11, 2, 75m, "Principal", false, true, true, "Current_Only", false); // ticked, saved: update
            l_table.Rows.Add(l_iKey12, 12, 2, 9m, "BillDue", false, false, false, "Current_Only", true);   // not ticked, saved: delete
            l_table.Rows.Add(1, 13, 2, 9m, "BillDue", false, false, false, "Current_Only", true);          // not ticked, new: nothing

            BillTypeDirectDebitSetupCollection l_setups = new BillTypeDirectDebitSetupCollection();
            // A null table is expected to be a no-op that still succeeds.
            Assert.True(l_setups.ManageBillTypeDirectDebitSetup(l_table).IsSuccess && l_setups.ManageBillTypeDirectDebitSetup(null).IsSuccess);
            Assert.True(l_setups.Load().IsSuccess);
            // Bill type 10's new setup takes key 4 after 2 and 3. Key 3, bill type 12, is gone,
            // and unticked bill type 13 never appears. The name fields are empty because no bill
            // types were seeded. The default flag is False in both rows even though the table's
            // gcDefault is not read back here.
            Assert.Equal(new[] { "2|11||75|Principal|False|True|False", "4|10||30.5|BillDue|True|False|False" },
                l_setups.Cast<IBillTypeDirectDebitSetup>().Select(Describe));
        }

        [Fact]
        public void Load_ByOperative_ThenThePopupsCopyFromAndLoadByKey()
        {
            TestDatabase.Create();
            // Water runs from today for nine days in the utility family, while Sewer is a tax bill
            // type with no expiry given.
            TestDatabase.AddBillType(10, "Water", BillingFamily.bfUtilityBilling, DateTime.Today, DateTime.Today.AddDays(9));
            TestDatabase.AddBillType(11, "Sewer", BillingFamily.bfTax, DateTime.Today);
            AddSetup(10, true);
            AddSetup(11, false);
            // The UseDDSetupDefault column is compared with "Y" and "N", so the flag is expected
            // to be stored as those letters. The BillType column is matched by key.
            Assert.Equal("1:10|Water|bfUtilityBilling", LoadBy("BillTypeDirectDebitSetup.UseDDSetupDefault", "Y"));
            Assert.Equal("1:11|Sewer|bfTax", LoadBy("BillTypeDirectDebitSetup.UseDDSetupDefault", "N"));
            Assert.Equal("1:11|Sewer|bfTax", LoadBy("BillTypeDirectDebitSetup.BillType", 11));

            // the popup copies a new setup (key 1), reading its bill type by key; LoadByKey then clears it
            BillTypeDirectDebitSetup l_new = new BillTypeDirectDebitSetup
            {
                BillTypeDirectDebitSetupKey = 1, MaximumAmount = 40m, ExtractAmountCriteria = "Principal", CombineAmount = true, UseDDSetupDefault = true
            };
            // BillType is already an object on a new setup, so only its key is set. The rest of
            // the bill type is left for CopyFrom to read.
            l_new.BillType.BillTypeKey = 10;
            BillTypeDirectDebitSetup l_popup = new BillTypeDirectDebitSetup();
            Assert.True(l_popup.CopyFrom(l_new).IsSuccess);
            // The name Water is filled from bill type 10, and RefreshExtractAmount, never set,
            // stays False.
            Assert.Equal("1|10|Water|40|Principal|False|True|True", Describe(l_popup));
            Assert.Equal(DateTime.Today.AddDays(9), l_popup.BillType.ExpireDate);
            Assert.True(l_popup.LoadByKey().IsSuccess);
            // Key 1 has no row, so LoadByKey is expected to reset every described field to its
            // default.
            Assert.Equal("1|0||0||False|False|False", Describe(l_popup));
        }

        [Theory]
        [InlineData("", 1, "Future,Unset"), InlineData("", 2, "Expired"), InlineData("", 3, "Current,Today"), InlineData("Cur", 3, "Current")]
        public void LoadBillTypes_GivesTheFamilysBillTypesOfTheMode(string p_sFilter, int p_iMode, string p_sExpected)
        {
            TestDatabase.Create();
            // Every date is built from the day ServerApplication reports, so the mode boundaries
            // are tested around that day.
            DateTime l_dtToday = ServerApplication.GetDateToday();
            BillingFamily l_eFamily = BillingFamily.bfUtilityBilling;
            TestDatabase.AddBillType(2, "Today", l_eFamily, l_dtToday, l_dtToday);
            TestDatabase.AddBillType(3, "Current", l_eFamily, l_dtToday.AddDays(-30), l_dtToday.AddDays(30));
            TestDatabase.AddBillType(4, "Expired", l_eFamily, l_dtToday.AddDays(-30), l_dtToday.AddDays(-1));
            TestDatabase.AddBillType(5, "Future", l_eFamily, l_dtToday.AddDays(1));
            TestDatabase.AddBillType(6, "Unset", l_eFamily);
            // This type is in effect but belongs to another family, so no row expects it.
            TestDatabase.AddBillType(7, "Another family", BillingFamily.bfTax, l_dtToday.AddDays(-30));

            BillTypeCollection l_billTypes = new BillTypeCollection();
            Assert.True(l_billTypes.LoadBillTypes(p_sFilter, l_eFamily, p_iMode).IsSuccess);
            // Current (key 3) is expected before Today (key 2), so the order is by name, not by
            // key.
            Assert.Equal(p_sExpected, string.Join(",", l_billTypes.Cast<IBillType>().Select(l_billType => l_billType.BillType)));
            Assert.Equal(p_sExpected.Split(',').Length, l_billTypes.Count);
        }

        private static void AssertValidation(Validation p_Validate, string p_sExpected)
        {
            string l_sReturnResult = "";
            // The flag starts at the opposite of the expected outcome, so the test fails unless
            // the validation sets it itself. With "" it starts false and must end true. With
            // "INVALIDAMOUNT" it starts true and the combined string must read
            // "INVALIDAMOUNT|False".
            bool l_bGoodToGo = p_sExpected != "";
            Assert.True(p_Validate(ref l_sReturnResult, ref l_bGoodToGo).IsSuccess);
            Assert.Equal(p_sExpected + "|" + (p_sExpected == ""), l_sReturnResult + "|" + l_bGoodToGo);
        }

        private static string Values(IDirectDebitSetup p_ddSetup)
        {
            // Takes every writable IDirectDebitSetup property except the key and joins their
            // values. One Assert.Equal then compares all settings, and the key is checked on its
            // own.
            return string.Join("|", typeof(IDirectDebitSetup).GetProperties().Where(l_property => l_property.CanWrite && l_property.Name != "DirectDebitSetupKey")
                .Select(l_property => l_property.GetValue(p_ddSetup)));
        }

        private static int AddSetup(int p_iBillTypeKey, bool p_bUseDefault)
        {
            // The setup gets a maximum of 50 and the given default flag. Its bill type is set by
            // key only, so the bill type row need not exist.
            BillTypeDirectDebitSetup l_btDDSetup = new BillTypeDirectDebitSetup { MaximumAmount = 50m, UseDDSetupDefault = p_bUseDefault };
            l_btDDSetup.BillType.BillTypeKey = p_iBillTypeKey;
            Assert.True(l_btDDSetup.Add().IsSuccess);
            return l_btDDSetup.BillTypeDirectDebitSetupKey;
        }

        /// <summary>Count:key|name|family of the bill type setups that meet one operative.</summary>
        private static string LoadBy(string p_sColumn, object p_Value)
        {
            BillTypeDirectDebitSetupCollection l_setups = new BillTypeDirectDebitSetupCollection();
            // The collection is loaded with one equality operative on the given Billing column.
            Assert.True(l_setups.Load(new DBOperativeCollection { new IDOperativeByCommonID("Billing", p_sColumn, ComparisonOperator.EqualsTo, p_Value) }).IsSuccess);
            return l_setups.Count + ":" + string.Join(",", l_setups.Cast<IBillTypeDirectDebitSetup>()
                .Select(l_setup => l_setup.BillType.BillTypeKey + "|" + l_setup.BillType.BillType + "|" + l_setup.BillType.BillingFamily));
        }

        /// <summary>Key|bill type key|name|maximum|criteria|refresh|combine|use default.</summary>
        private static string Describe(IBillTypeDirectDebitSetup p_setup)
        {
            return string.Join("|", p_setup.BillTypeDirectDebitSetupKey, p_setup.BillType.BillTypeKey, p_setup.BillType.BillType,
                p_setup.MaximumAmount.ToString(CultureInfo.InvariantCulture), p_setup.ExtractAmountCriteria, p_setup.RefreshExtractAmount,
                p_setup.CombineAmount, p_setup.UseDDSetupDefault);
        }
    }
}
