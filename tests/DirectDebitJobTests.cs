/*
 * Drives the Direct Debit Setup applet through a text-command gateway, using the same commands a
 * user types: click, set, choose, check, select and call. Each test first writes rows through
 * TestDatabase, then opens the applet and types commands. It then checks the printed output, the
 * controls and components of the window on top, or the rows saved in the database. The constructor
 * gives every test a new database file and gateway. Controls are looked up on m_Gateway.Top, so
 * any helper that reads them sees whichever window is current at that moment.
 */
namespace Welririx.Billing.Tests
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Welririx.Core.UI.Web;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Xunit;

    #endregion

    /// <summary>
    /// The jobs of the Direct Debit Setup screen, typed as a user does at the start, on views read from the real markup.
    /// </summary>
    public class DirectDebitJobTests
    {
        #region Declarations

        /// <summary>
        /// One gateway per test. Its Top is the current window: the popup after
        /// OnClickModifyBillType, and null once a successful save has closed the applet.
        /// </summary>
        private readonly Gateway m_Gateway;

        #endregion

        /// <summary>
        /// The database is created before the gateway is built. Everything the test inserts, and
        /// everything the applet saves, therefore lands in that test's own file.
        /// </summary>
        public DirectDebitJobTests()
        {
            TestDatabase.Create();
            m_Gateway = new Gateway(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebGateway"));
        }

        #region Helpers

        /// <summary>Opens the applet and types the lines; returns all that was printed.</summary>
        private string Open(params string[] p_Lines)
        {
            // Output printed while the applet opens comes first, followed by the output of each
            // typed line in order.
            List<string> l_output = m_Gateway.Open("Welririx.Billing.ManageDirectDebitApplet", "applets/DirectDebitApplet");
            return string.Join("\n", l_output.Concat(Type(p_Lines)));
        }

        private IEnumerable<string> Type(params string[] p_Lines)
        {
            // ToList runs every command right away, in order. Without it, callers that ignore the
            // result, such as Type("set ddbCycles 2", …), would never reach the gateway.
            return p_Lines.SelectMany(l_sLine => m_Gateway.Execute(l_sLine)).ToList();
        }

        private T Control<T>(string p_sID) where T : GatewayControl
        {
            // Searches only the window on top. If the control has a different type, the cast
            // throws rather than returning null.
            return (T)m_Gateway.Top.FindControl(p_sID);
        }

        private IDirectDebitSetup Setup
        {
            // Reads the applet's live setup component, so assertions see values as soon as a set
            // command changes them, before anything is saved.
            get { return (IDirectDebitSetup)m_Gateway.Top.CompList.GetByID("DirectDebitSetUp"); }
        }

        private static int SaveSetup(decimal p_dMaximum, string p_sCriteria)
        {
            // A complete setup with two cycles on days 5 and 20 and a minimum of 10. Its ACH file
            // and folder are real temporary paths. Add assigns the key that is returned.
            DirectDebitSetup l_setup = new DirectDebitSetup
            {
                DirectDebitNumberOfCycles = 2, DirectDebitCycle1Day = 5, DirectDebitCycle2Day = 20, MinimumAmount = 10,
                MaximumAmount = p_dMaximum, ExtractAmountCriteria = p_sCriteria, ACHFormatFile = Path.GetTempFileName(),
                ACHOutputDirectory = Path.GetTempPath()
            };
            l_setup.Add();
            return l_setup.DirectDebitSetupKey;
        }

        #endregion

        [Fact]
        public void Open_ShowsTitleSixTabsAndLoadsTheSavedSetup()
        {
            int l_iKey = SaveSetup(500, "BillDue");

            string l_sOutput = Open();

            Assert.Contains("title: Direct Debit Setup", l_sOutput);
            Assert.Equal(new[] { "Cycle Setup", "Amount Setup", "ACH Format File Setup", "Account Setup", "Exceptions", "Bill Type Setup" },
                Control<TabPane>("tpDirectDebit").Controls.OfType<Tab>().Select(l_tab => l_tab.Text));
            Assert.Equal(l_iKey, Setup.DirectDebitSetupKey);
            Assert.Equal(500m, Setup.MaximumAmount);
            // A call with no handler name prints exactly one error line.
            Assert.Equal(new[] { "error: No handler " }, Type("call"));
        }

        [Fact]
        public void CycleSetup_ShowsTheNumberOfCyclesAndHidesTheListsPastIt()
        {
            Open("click Cycle Setup");
            // With no cycle count chosen, the zero-cycle label shows and cycle 1 offers 28 days.
            Assert.True(Control<Label>("lblZeroCycle").Visible);
            Assert.Equal(28, Control<DropDownBox>("ddbCycle1").Items.Count);

            // Choosing 2 cycles hides the label, and only ddbCycle2 becomes visible and required.
            // The chosen days go straight into the setup component.
            Type("set ddbCycles 2", "set ddbCycle1 5", "set ddbCycle2 20");

            Assert.False(Control<Label>("lblZeroCycle").Visible);
            Assert.True(Control<DropDownBox>("ddbCycle2").Visible && Control<DropDownBox>("ddbCycle2").Required);
            Assert.False(Control<DropDownBox>("ddbCycle3").Visible || Control<DropDownBox>("ddbCycle3").Required);
            Assert.Equal(new[] { 2, 5, 20 }, new[] { Setup.DirectDebitNumberOfCycles, Setup.DirectDebitCycle1Day, Setup.DirectDebitCycle2Day });
        }

        [Fact]
        public void AmountSetup_ShowsTheSavedAmountsAndCriteria()
        {
            SaveSetup(500, "BillDue");

            Open("click Amount Setup");

            Assert.Equal("500", Control<EditBox>("ebMaxDebitAmount").Text);
            // The saved criteria "BillDue" selects the bill-due button and leaves the
            // principle-due one clear.
            Assert.True(Control<RadioButton>("rbBillDueAmount").Checked);
            Assert.False(Control<RadioButton>("rbPrincipleDueAmount").Checked);

            // Twenty-nine nines exceed the largest decimal value. The set prints one error line,
            // and the saved maximum of 500 is kept.
            Assert.Contains("error: Invalid value for ebMaxDebitAmount", Type("set ebMaxDebitAmount 99999999999999999999999999999").Single());
            Assert.Equal(500m, Setup.MaximumAmount);
        }

        [Fact]
        public void AchFormatFileSetup_TakesTheFileAndFolderChosenInTheDialogs()
        {
            string l_sFile = Path.GetTempFileName();

            // Each browse button opens a modal dialog, and the following choose line answers it.
            string l_sOutput = Open("click ACH Format File Setup", "click btnBrowseAchFormatFile", "choose " + l_sFile,
                "click btnBrowseOutputDirectory", "choose " + Path.GetTempPath());

            Assert.Contains("modal window 'Select a file", l_sOutput);
            Assert.Equal(l_sFile, Control<EditBox>("ebAChFormatFile").Text);
            Assert.Equal(l_sFile, Setup.ACHFormatFile);
            // The folder is stored as a full path, so it is compared with GetFullPath of the same
            // folder.
            Assert.Equal(Path.GetFullPath(Path.GetTempPath()), Setup.ACHOutputDirectory);
        }

        [Fact]
        public void AccountSetup_TicksPrenoteForANewSetupAndRequiresItsDaysWhileTicked()
        {
            Open("click Account Setup");
            // With no saved setup, prenote starts ticked. Its days box is then enabled and
            // required, so saving while it is empty is refused.
            Assert.True(Control<CheckBox>("chkPrenote").Checked);
            Assert.True(Control<EditBox>("ebDaysForPrenote").Enabled && Control<EditBox>("ebDaysForPrenote").Required);
            Assert.Contains("Please fill in the required fields: ebDaysForPrenote", string.Join("\n", Type("click btnSave")));

            // Unticking prenote after typing 3 disables the box and leaves the setup at 0 days.
            Type("set ebDaysForPrenote 3", "click chkPrenote");

            Assert.False(Control<EditBox>("ebDaysForPrenote").Enabled || Control<EditBox>("ebDaysForPrenote").Required);
            Assert.Equal(0, Setup.PrenoteNumberOfDays);
        }

        [Fact]
        public void Exceptions_LoadListsTheDirectDebitAccountsOfTheChosenStatus()
        {
            // A2 has no direct debit cycle, so it is never listed. With the default status only A1
            // appears, and choosing Final lists only A3.
            TestDatabase.AddAccount("A1", "Active", "Billed", 1);
            TestDatabase.AddAccount("A2", "Active", "Billed", null);
            TestDatabase.AddAccount("A3", "Final", "Final", 2);

            Open("click Exceptions", "click btnLoadExceptions");
            Assert.Equal(new[] { "A1" }, Control<Grid>("gdExceptions").State.Data.Rows.Cast<System.Data.DataRow>().Select(l_r => l_r["ACCTNO"]));

            Type("set ddbAccountStatus Final", "click btnLoadExceptions");
            Assert.Equal(new[] { "A3" }, Control<Grid>("gdExceptions").State.Data.Rows.Cast<System.Data.DataRow>().Select(l_r => l_r["ACCTNO"]));
        }

        [Fact]
        public void BillTypeSetup_BuildsTheTableOfSavedSetupsAndShowsNoFamilyWithoutALicence()
        {
            // The bill type became effective a year ago and has no expiry date. Its saved setup
            // therefore enters the state table in Current_Only mode, while the tree stays empty.
            TestDatabase.AddBillType(10, "Water", BillingFamily.bfUtilityBilling, DateTime.Today.AddYears(-1));
            BillTypeDirectDebitSetup l_saved = new BillTypeDirectDebitSetup { MaximumAmount = 75 };
            l_saved.BillType.BillTypeKey = 10;
            l_saved.Add();

            Open("click Bill Type Setup", "click chkShowExpire");

            System.Data.DataTable l_table = (System.Data.DataTable)m_Gateway.Top.GetStateValue("BillTypeDirectDebitSetup");
            Assert.Equal(new object[] { l_saved.BillTypeDirectDebitSetupKey, 10, "Current_Only" },
                new[] { l_table.Rows[0]["gcBillTypeDirectDebitSetupKey"], l_table.Rows[0]["gcBillTypeKey"], l_table.Rows[0]["gcShowOptionMode"] });
            Assert.Empty(Control<Tree>("trBillTypeTree").Root.Nodes);
            // Ticking chkShowExpire switches the display mode to Expired_Only and leaves
            // chkShowFuture clear.
            Assert.Equal("Expired_Only", m_Gateway.Top.GetStateValue("DisplayMode").ToString());
            Assert.False(Control<CheckBox>("chkShowFuture").Checked);
        }

        [Fact]
        public void ModifyBillType_SavesTheOverrideInThePopupAndTheNextSaveKeepsIt()
        {
            TestDatabase.AddBillType(10, "Water", BillingFamily.bfUtilityBilling, DateTime.Today.AddYears(-1));
            // The main setup supplies 500 and BillDue as the defaults the popup starts from.
            SaveSetup(500, "BillDue");

            // the future box, ticked and unticked, puts the checked node in the table as a new setup before the popup adds it
            string l_sOutput = Open("click Bill Type Setup", "check trBillTypeTree 1,10", "click chkShowFuture", "click chkShowFuture",
                "select trBillTypeTree 1,10",
                "call OnClickModifyBillType", "click lblOverrideLink", "set ebMaxDebitAmount 75",
                "set rbExtractAmountCriteria Principal", "click btnSave", "click btnSave");

            // The popup title carries the bill type name. The first btnSave adds the node labelled
            // with the override, and the second saves the screen. A single row results, holding
            // 75, Principal and N for not using the default.
            Assert.Contains("modal window 'Bill Type Direct Debit Setup ( Water )'", l_sOutput);
            Assert.Contains("add node 1,10 'Water - Max amount: 75", l_sOutput);
            Assert.Contains("The direct debit setup has been saved.", l_sOutput);
            Assert.Equal(1L, TestDatabase.Execute("SELECT COUNT(*) FROM BillTypeDirectDebitSetup"));
            Assert.Equal("75|Principal|N", TestDatabase.Execute(
                "SELECT MaximumAmount || '|' || ExtractAmountCriteria || '|' || UseDDSetupDefault FROM BillTypeDirectDebitSetup WHERE BillType = 10"));
        }

        [Fact]
        public void ModifyBillType_ClearInThePopupPutsBackTheSetupsRulesAndSavesThemAsDefault()
        {
            TestDatabase.AddBillType(10, "Water", BillingFamily.bfUtilityBilling, DateTime.Today.AddYears(-1));
            SaveSetup(500, "BillDue");
            Open("click Bill Type Setup", "select trBillTypeTree 1,10", "call OnClickModifyBillType", "click lblOverrideLink",
                "set ebMaxDebitAmount 75");

            // Clear puts the main setup's 500 and BillDue back into the popup component and
            // empties the override controls. The following save marks the row as using the default
            // (Y).
            Type("click btnClear");
            IBillTypeDirectDebitSetup l_btDDSetup = (IBillTypeDirectDebitSetup)m_Gateway.Top.CompList.GetByID("BillTypeDirectDebitSetup");
            Assert.Equal(500m, l_btDDSetup.MaximumAmount);
            Assert.Equal("BillDue", l_btDDSetup.ExtractAmountCriteria);
            Assert.Empty(Control<GroupArea>("uccBillTypeControls").Controls[0].Controls);

            Type("click btnSave");
            Assert.Equal("Y", TestDatabase.Execute("SELECT UseDDSetupDefault FROM BillTypeDirectDebitSetup WHERE BillType = 10"));
        }

        [Fact]
        public void ModifyBillType_PopupWithoutItsSetupComponentReportsTheError()
        {
            TestDatabase.AddBillType(10, "Water", BillingFamily.bfUtilityBilling, DateTime.Today.AddYears(-1));
            Open("click Bill Type Setup", "select trBillTypeTree 1,10", "call OnClickModifyBillType");
            DirectDebitBillTypeSetupApplet l_popup = (DirectDebitBillTypeSetupApplet)m_Gateway.Top;
            // Replacing the popup's component with null makes InitView report failure through
            // IsSuccess instead of throwing.
            l_popup.CompList.Add(null, "BillTypeDirectDebitSetup");

            Assert.False(l_popup.InitView(new BillTypeDirectDebitSetup(), new DirectDebitSetup()).IsSuccess);
        }

        [Fact]
        public void Save_CarriesTheSetupsRulesToTheBillTypesOnTheDefaultAndAddsTheTickedOnes()
        {
            // Water is already saved on the default. Sewer is ticked, and Refuse is ticked twice
            // and then unticked, so it is left out. Raising the maximum to 600 reaches both Water
            // and Sewer, giving "10|600|Y,11|600|Y".
            TestDatabase.AddBillType(10, "Water", BillingFamily.bfUtilityBilling, DateTime.Today.AddYears(-1));
            TestDatabase.AddBillType(11, "Sewer", BillingFamily.bfUtilityBilling, DateTime.Today.AddYears(-1));
            TestDatabase.AddBillType(12, "Refuse", BillingFamily.bfUtilityBilling, DateTime.Today.AddYears(-1));
            SaveSetup(500, "BillDue");
            BillTypeDirectDebitSetup l_saved = new BillTypeDirectDebitSetup { MaximumAmount = 500, ExtractAmountCriteria = "BillDue", UseDDSetupDefault = true };
            l_saved.BillType.BillTypeKey = 10;
            l_saved.Add();

            Open("click Bill Type Setup", "check trBillTypeTree 1,11", "check trBillTypeTree 1,12", "check trBillTypeTree 1,12",
                "uncheck trBillTypeTree 1,12", "click Amount Setup", "set ebMaxDebitAmount 600", "click btnSave");

            Assert.Equal("10|600|Y,11|600|Y", TestDatabase.Execute("SELECT group_concat(BillType || '|' || MaximumAmount || '|' || UseDDSetupDefault) " +
                "FROM (SELECT * FROM BillTypeDirectDebitSetup ORDER BY BillType)"));
        }

        [Fact]
        public void Save_KeepsTheSavedCriteriaWhenAmountSetupIsNotOpened()
        {
            SaveSetup(500, "BillDue");

            // The Amount Setup tab is never opened, yet saving still keeps the stored BillDue
            // criteria.
            Open("click btnSave");

            Assert.Equal("BillDue", TestDatabase.Execute("SELECT ExtractAmountCriteria FROM DirectDebitSetup"));
        }

        [Fact]
        public void Clear_PutsTheDefaultsBackAndTheNextSaveUpdatesTheSameSetup()
        {
            int l_iKey = SaveSetup(500, "BillDue");

            // Clear resets the maximum to 0 but keeps the loaded key, so the later save updates
            // that same row instead of adding one.
            Open("click btnClear");
            Assert.Equal(0m, Setup.MaximumAmount);
            Assert.Equal(l_iKey, Setup.DirectDebitSetupKey);

            // The assignment both sets the component's format file and gives the name to
            // WriteAllText, which creates it as an empty file.
            File.WriteAllText(Setup.ACHFormatFile = Path.GetTempFileName(), "");
            Setup.ACHOutputDirectory = Path.GetTempPath();
            Type("click btnSave");
            Assert.Equal(1L, TestDatabase.Execute("SELECT COUNT(*) FROM DirectDebitSetup"));
            // The scalar comes back as an object, so it is converted before comparing with 0.
            Assert.Equal(0m, Convert.ToDecimal(TestDatabase.Execute("SELECT MaximumAmount FROM DirectDebitSetup WHERE DirectDebitSetupKey = @p0", l_iKey)));
        }

        [Fact]
        public void Save_SwitchesToTheTabOfAnInvalidValueElseSavesAndAFreshStartShowsIt()
        {
            string l_sFile = Path.GetTempFileName();
            // A minimum of 100 above a maximum of 50 is invalid. Save reports it and switches to
            // the Amount Setup tab.
            Open("click Amount Setup", "set ebMinDebitAmount 100", "set ebMaxDebitAmount 50");

            string l_sOutput = string.Join("\n", Type("click btnSave"));
            Assert.Contains("current tab of tpDirectDebit: Amount Setup", l_sOutput);
            Assert.Contains("The amounts are invalid", l_sOutput);

            // Once every tab holds valid values, save succeeds and closes the applet, which leaves
            // Top null.
            l_sOutput = string.Join("\n", Type("set ebMaxDebitAmount 500", "click Cycle Setup", "set ddbCycles 1", "set ddbCycle1 9",
                "click ACH Format File Setup", "set ebAChFormatFile " + l_sFile, "set ebOutputDirectory " + Path.GetTempPath(),
                "click Account Setup", "set ebDaysForPrenote 4", "click btnSave"));
            Assert.Contains("The direct debit setup has been saved.", l_sOutput);
            Assert.Null(m_Gateway.Top);

            // A fresh open reloads the saved setup. Each tab is opened before its controls' values
            // are read as strings, so the checkbox reads "True".
            Open("click Cycle Setup", "click Amount Setup", "click ACH Format File Setup", "click Account Setup");
            Assert.Equal(new[] { "1", "9", "100", "500", l_sFile, "True", "4" }, new[] { "ddbCycles", "ddbCycle1", "ebMinDebitAmount",
                "ebMaxDebitAmount", "ebAChFormatFile", "chkPrenote", "ebDaysForPrenote" }.Select(l_id => Welririx.Data.Utilities.Converter.CastToString(Control<GatewayControl>(l_id).Value)));
        }
    }
}
