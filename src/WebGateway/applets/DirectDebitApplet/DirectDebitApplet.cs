using System;
using System.Web;
using System.Data;
using System.IO;
using System.Web.UI;
using System.ComponentModel;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Data;
using Welririx.Data.Utilities;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Billing
{
    /// <summary>
    /// Applet that manages the direct debit setup; it inherits from VisualApplet.
    /// </summary>
    public class ManageDirectDebitApplet : VisualApplet
    {
        #region "Private constant variables"

        /// <summary>
        /// Component 'key' in the CompCol that represents a DirectDebitSetup component
        /// </summary>
        private const string m_DIRECTDEBITSETUP = "DirectDebitSetUp";

        /// <summary>
        /// A moniker that is used to represent a DirectDebit component in DirectDebitSetup applet.
        /// </summary>
        private const string m_DIRECTDEBITSETUPMoniker = "Welririx.Billing.DirectDebitSetup";

        /// <summary>
        /// A moniker that is used to represent a DirectDebit collection component in DirectDebit Setup applet.
        /// </summary>
        private const string m_DIRECTDEBITSETUPSMoniker = "Welririx.Billing.DirectDebitSetupCollection";

        /// <summary>
        /// A moniker that is used to represent a Bill type Direct Debit Setup collection component in Direct Debit Setup.
        /// </summary>
        private const string m_BILLTYPEDIRECTDEBITSETUPSMoniker = "Welririx.Billing.BillTypeDirectDebitSetupCollection";

        /// <summary>
        /// A moniker that is used to represent a Bill types setup collection component for DirectDebitSetup applet.
        /// </summary>
        private const string m_BILLTYPESMoniker = "Welririx.Billing.BillTypeCollection";

        /// <summary>
        /// A moniker that is used to represent a Bill type DirectDebitSetup applet component for DirectDebitSetup applet.
        /// </summary>
        private const string m_BILLTYPEDIRECTDEBITSETUPAPPLETMoniker = "Welririx.Billing.DirectDebitBillTypeSetupApplet";

        /// <summary>
        /// A moniker that is used to represent a DirectoryFileSearch applet component in ManageDirectDebitApplet.
        /// </summary>
        private const string m_ACHFileDirectoryAppletMoniker = "Welririx.Core.DataInput.DirectoryFileSearchApplet";

        /// <summary>
        /// The moniker for the output folder popup applet that will be used to construct an instance of Folder Path applet.
        /// </summary>
        private const string m_OutputFolderDirectoryAppletMoniker = "Welririx.Core.DataOutput.DirectoryFolderPathSearchApplet";

        /// <summary>
        /// The constant variable is used to determine which tab should be filled in when user clicks on 'Cycle Setup' tab.
        /// </summary>
        private const string m_DIRECTDEBITCYCLETab = @"/DirectDebitCycle.ascx";

        /// <summary>
        /// The constant variable is used to determine which tab should be filled in when user clicks on 'Exceptions' tab.
        /// </summary>
        private const string m_DIRECTDEBITEXCEPTIONSTab = @"/DirectDebitExceptions.ascx";

        /// <summary>
        /// The constant variable is used to determine which tab should be filled in when user clicks on 'Account Setup' tab.
        /// </summary>
        private const string m_DIRECTDEBITACCOUNTTab = @"/DirectDebitAccount.ascx";

        /// <summary>
        /// The constant variable is used to determine which tab should be filled in when user clicks on 'Amount Setup' tab.
        /// </summary>
        private const string m_DIRECTDEBITAMOUNTTab = @"/DirectDebitAmount.ascx";

        /// <summary>
        /// The constant variable is used to determine which tab should be filled in when user clicks on 'ACH Format file Setup' tab.
        /// </summary>
        private const string m_DIRECTDEBITACHFORMATFILETab = @"/DirectDebitAchFormatFile.ascx";

        /// <summary>
        /// The constant variable is used to determine which tab should be filled in when user clicks on 'Bill Type Setup' tab.
        /// </summary>
        private const string m_DIRECTDEBITBILLTYPETab = @"/DirectDebitBillType.ascx";

        /// <summary>
        /// Its default value is 4 which is the maximum number of cycles user could set.
        /// </summary>
        private const int m_MaxCycles = 4;

        /// <summary>
        /// Default value is 28, and assuming that maximum value of a cycle equals to the highest day of month.
        /// </summary>
        private const int m_MaxCycleValue = 28;

        /// <summary>
        /// A constant string value that is used to find direct debit cycle dropdown boxes in an applet by using MaxCycles.
        /// </summary>
        private const string m_CycleCommonName = "ddbCycle";

        /// <summary>
        /// Account Status Dropdownbox.
        /// </summary>
        private const string m_ACCOUNTSTATUSDropDownBox = "ddbAccountStatus";

        /// <summary>
        /// A dropdown box name for cycles and the valid values(1 - 4).
        /// </summary>
        private const string m_CYCLESDropDownBox = "ddbCycles";

        /// <summary>
        /// A dropdown box name for cycle 1 and the valid range(1 - 28).
        /// </summary>
        private const string m_CYCLE1DropDownBox = "ddbCycle1";

        /// <summary>
        /// A dropdown box name for cycle 2 and the valid range(1 - 28).
        /// </summary>
        private const string m_CYCLE2DropDownBox = "ddbCycle2";

        /// <summary>
        /// A dropdown box name for cycle 3 and the valid range(1 - 28).
        /// </summary>
        private const string m_CYCLE3DropDownBox = "ddbCycle3";

        /// <summary>
        /// A dropdown box name for cycle 4 and the valid range(1 - 28).
        /// </summary>
        private const string m_CYCLE4DropDownBox = "ddbCycle4";

        /// <summary>
        /// A edit box name for number days for prenote. 
        /// </summary>
        private const string m_DAYSTOPRENOTEEditBox = "ebDaysForPrenote";

        /// <summary>
        /// A control name for exception accounts grid control.
        /// </summary>
        private const string m_EXCEPTIONACCOUNTSGrid = "gdExceptions";

        /// <summary>
        /// A maximum amount edit box name.
        /// </summary>
        private const string m_MAXIMUMAMOUNTEditBox = "ebMaxDebitAmount";

        /// <summary>
        /// A bill due amount radio button name.
        /// </summary>
        private const string m_BILLDUEAMOUNTRadioButton = "rbBillDueAmount";

        /// <summary>
        /// A principal due amount radio button name.
        /// </summary>
        private const string m_PRINCIPALDUEAMOUNTRadioButton = "rbPrincipleDueAmount";

        /// <summary>
        /// ACH format file path edit box name.
        /// </summary>
        private const string m_ACHFORMATFILEEditBox = "ebAChFormatFile";

        /// <summary>
        /// The name of the edit box that holds the output directory.
        /// </summary>
        private const string m_OUTPUTDIRECTORYEditBox = "ebOutputDirectory";

        /// <summary>
        /// The treeview control name for bill type. 
        /// </summary>
        private const string m_BILLTYPETree = "trBillTypeTree";

        /// <summary>
        /// The one and only root node which belongs to billtype tree
        /// </summary>
        private const string m_ROOT = "Root";

        /// <summary>
        /// Determines whether user want to see expired bill type records.
        /// </summary>
        private const string m_SHOWEXPIRECheckBox = "chkShowExpire";

        /// <summary>
        /// Determines whether user want to see future bill type records.
        /// </summary>
        private const string m_SHOWFUTURECheckBox = "chkShowFuture";

        /// <summary>
        /// The edit box that represent the number of days for the pre notification.
        /// </summary>
        private const string m_PRENOTEACHDAYSEditBox = "ebPreNoteACHDays";
        #endregion

        #region "Private state variable names"
        /// <summary>
        /// A DataTable object that represents bill type direct debit setup records.
        /// </summary>
        private const string m_SVBILLTYPEDIRECTDEBITSetup = "BillTypeDirectDebitSetup";

        /// <summary>
        /// An enum object represents three possible scenarios when user wants to see the data.
        /// </summary>
        private const string m_SVDISPLAYMode = "DisplayMode";
        #endregion
        #region "Public properties"
        /// <summary>
        /// The pageURL is set to the ManageDirectDebitSetup.aspx.
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                return base.PagePath + @"/ManageDirectDebitSetup.aspx";
            }
        }
        #endregion

        #region "Private methods"
        protected override void CleanUpStateSettings()
        {
            //Clean up variables which are used to hold bill type collection info.
            ClearStateValue(m_SVBILLTYPEDIRECTDEBITSetup);
            // With both cleared, the next visit to the bill type tab builds the table and the mode
            // afresh.
            ClearStateValue(m_SVDISPLAYMode);

            base.CleanUpStateSettings();
        }
        #endregion
        #region "Constructors"

        /// <summary>
        /// This is the default constructor for this applet class.
        /// </summary>
        public ManageDirectDebitApplet()
        {
        }
        #endregion
        #region "Public methods"

        /// <summary>
        /// Opens the DirectDebitSetup Component and add it to the CompCol.
        /// </summary>
        /// <returns></returns>
        protected override Result SetDefaultValues()
        {
            //Initialize the result
            Result result = Result.Success;

            result += base.SetDefaultValues();

            if (result.IsSuccess)
            {//creating the DirectDebitSetup component and adding it to the CompCol
                IDirectDebitSetup l_ddSetup = (IDirectDebitSetup)
                    base.NewComponent(m_DIRECTDEBITSETUPMoniker, base.CurrentUser);
                // With no component created nothing is added, and later handlers report a null
                // component.
                if (l_ddSetup != null)
                {//Adding the component to the CompCol with unique key
                    // Every handler finds this component by m_DIRECTDEBITSETUP through
                    // CompList.GetByID.
                    base.CompList.Add(l_ddSetup, m_DIRECTDEBITSETUP);
                }//end of if block
            }//end of if block

            return result;
        }//end of method SetDefaultValues


        /// <summary>
        /// It retrieves the components, sets component's properties from the 
        /// state collection and adds them to the GUI fields.
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            //Initialize the result
            Result result = Result.Success;

            if (result.IsSuccess)
            {
                result += SetViewTabTitle(LoadLocalString(@"DirectDebitSetupTitle"));
            }
            if (result.IsSuccess)
            {//check whether directdebitsetup record exits in the database, if not display nothing
                // The stored setup is loaded into the component before base.InitialLoad, so the
                // base step works on the stored values.
                result += RenderDirectDebitSetup();
            }//end of if block
            if (result.IsSuccess)
            {
                result += base.InitialLoad();
            }//end of if block

            return result;
        }//end of method InitialLoad


        /// <summary>
        /// This method is called by the framework for each initializing view.
        /// </summary>
        /// <returns></returns>
        public override Result InitView()
        {
            Result result = Result.Success;
            result += SetViewPage(PageUrl);

            return result;
        }//end of method InitView


        /// <summary>
        /// Event handler for buttons of Cycle Setup tab of DirectDebitSetup.
        /// </summary>
        /// <param name="keys">An array of data source keys.</param>
        /// <returns></returns>
        public Result OnClickCycle(params object[] keys)
        {
            //Initialize the result
            Result result = Result.Success;

            if (result.IsSuccess)
            {
                // keys must hold at least one item, the tab key; an empty call throws. The same
                // holds for the other tab handlers.
                result += FillTab(VContext.SourceID, Converter.CastToString(keys[0]),
                    PagePath + m_DIRECTDEBITCYCLETab);
            }//end of if block

            if (result.IsSuccess)
            {//retrieve DirectDebitSetup component
                IDirectDebitSetup l_ddSetup = (IDirectDebitSetup)CompList.GetByID(m_DIRECTDEBITSETUP);
                if (l_ddSetup != null)
                {//check whether DirectDebitSetup component is loaded or new
                    // Only a stored setup, with a key above 1, fills the boxes; a new one leaves
                    // them as the tab renders.
                    if (l_ddSetup.DirectDebitSetupKey > 1)
                    {//find DropDown control in the GUI and assigning NumberOfCycles value
                        DropDownBox l_cycles = FindControl(m_CYCLESDropDownBox) as DropDownBox;
                        if (l_cycles != null)
                        {//assigning number of cycles value to the dropdownlist
                            // The number of cycles is selected by its text, e.g. 3 selects "3".
                            l_cycles.SelectedText = Converter.CastToString(l_ddSetup.DirectDebitNumberOfCycles);
                        }//end of if block
                        else
                        {
                            // A missing box fails the result, so the boxes after it are skipped
                            // and the binding below does not run.
                            result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, 
                                ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_OnClickDirectDebitSetupDropDownNotFound"));
                        }//end of else block

                        //find DropDown control in the GUI and assigning cycle 1 day value
                        if (result.IsSuccess)
                        {
                            DropDownBox l_cycle1 = FindControl(m_CYCLE1DropDownBox) as DropDownBox;
                            if (l_cycle1 != null)
                            {//assign a day to the cycle dropdownlist. check for Null value, by default assign 1
                                // A cycle day still at the null default shows as "1".
                                if (l_ddSetup.DirectDebitCycle1Day == NullDefault.IntDefault)
                                {
                                    l_cycle1.SelectedText = "1";
                                }
                                else
                                {
                                    l_cycle1.SelectedText = Converter.CastToString(l_ddSetup.DirectDebitCycle1Day);
                                }
                            }//end of if block
                            else
                            {
                                result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
                                    ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_OnClickDirectDebitSetupDropDownNotFound"));
                            }//end of else block
                        }//end of if block

                        //find DropDown control in the GUI and assigning cycle 2 day value
                        if (result.IsSuccess)
                        {
                            DropDownBox l_cycle2 = FindControl(m_CYCLE2DropDownBox) as DropDownBox;
                            if (l_cycle2 != null)
                            {//assign a day to the cycle dropdownlist. check for Null value, by default assign 1
                                if (l_ddSetup.DirectDebitCycle2Day == NullDefault.IntDefault)
                                {
                                    l_cycle2.SelectedText = "1";
                                }
                                else
                                {
                                    l_cycle2.SelectedText = Converter.CastToString(l_ddSetup.DirectDebitCycle2Day);
                                }
                            }//end of if block
                            else
                            {
                                result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
                                    ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_OnClickDirectDebitSetupDropDownNotFound"));
                            }//end of else block
                        }//end of if block

                        //find DropDown control in the GUI and assigning cycle 3 day value
                        if (result.IsSuccess)
                        {
                            DropDownBox l_cycle3 = FindControl(m_CYCLE3DropDownBox) as DropDownBox;
                            if (l_cycle3 != null)
                            {//assign a day to the cycle dropdownlist. check for Null value, by default assign 1
                                if (l_ddSetup.DirectDebitCycle3Day == NullDefault.IntDefault)
                                {
                                    l_cycle3.SelectedText = "1";
                                }
                                else
                                {
                                    l_cycle3.SelectedText = Converter.CastToString(l_ddSetup.DirectDebitCycle3Day);
                                }
                            }//end of if block
                            else
                            {
                                result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
                                    ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_OnClickDirectDebitSetupDropDownNotFound"));
                            }//end of else block
                        }//end of if block

                        //find DropDown control in the GUI and assigning cycle 4 day value
                        if (result.IsSuccess)
                        {
                            DropDownBox l_cycle4 = FindControl(m_CYCLE4DropDownBox) as DropDownBox;
                            if (l_cycle4 != null)
                            {//assign a day to the day dropdownlist. check for Null value, by default assign 1
                                if (l_ddSetup.DirectDebitCycle4Day == NullDefault.IntDefault)
                                {
                                    l_cycle4.SelectedText = "1";
                                }
                                else
                                {
                                    l_cycle4.SelectedText = Converter.CastToString(l_ddSetup.DirectDebitCycle4Day);
                                }
                            }//end of if block
                            else
                            {
                                result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
                                    ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_OnClickDirectDebitSetupDropDownNotFound"));
                            }//end of else block
                        }//end of if block
                    }//end of if block, component is loaded
                }//end of if block
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                        ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_OnClickDirectDebitSetupNullComponent"));
                }//end of else block

                //bind cycles to the dropdown controls
                if (result.IsSuccess)
                {
                    // l_ddSetup is not null from here, since a null component has already failed
                    // the result. Boxes get their day items on every visit, and boxes beyond the
                    // number of cycles are hidden after binding.
                    result += BindDirectDebitCycles();
                }//end of if block

                //determine whether to show or hide ddb cycles
                if (result.IsSuccess)
                {
                    //call the method to hide/show ddb cycles
                    result += HideShowDirectDebitCycles(l_ddSetup.DirectDebitNumberOfCycles);
                }
            }//end of if block

            return result;
        }//end of method OnClickCycle


        /// <summary>
        /// It checks the number of cycles on the GUI, if equals to zero, displays a label, otherwise, hide the label.
        /// </summary>
        /// <returns></returns>
        public Result HideShowCycles()
        {
            //Initialize the result
            Result result = Result.Success;

            IDirectDebitSetup l_ddSetup = (IDirectDebitSetup)CompList.GetByID(m_DIRECTDEBITSETUP);
            if (l_ddSetup != null)
            {
                result += HideShowDirectDebitCycles(l_ddSetup.DirectDebitNumberOfCycles);
            }//end of if block
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                    ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_HideShowCyclesNullComponent"));
            }//end of else block

            return result;
        }//end of method HideShowCycles


        /// <summary>
        /// Event handler for buttons of Exceptions tab of DirectDebitSetup.
        /// </summary>
        /// <param name="keys">An array of data source keys.</param>
        /// <returns></returns>
        public Result OnClickExceptions(params object[] keys)
        {
            //Initialize the result
            Result result = Result.Success;

            if (result.IsSuccess)
            {
                result += FillTab(VContext.SourceID, Converter.CastToString(keys[0]),
                    PagePath + m_DIRECTDEBITEXCEPTIONSTab);
            }//end of if block

            return result;
        }//end of mehod OnClickExceptions


        /// <summary>
        /// Event handler for the Load button of Exceptions tab; lists the direct debit accounts of the selected account status.
        /// </summary>
        /// <returns></returns>
        public Result OnClickLoadExceptions()
        {
            //Initialize the result
            Result result = Result.Success;

            IDirectDebitSetup l_ddSetup = (IDirectDebitSetup)CompList.GetByID(m_DIRECTDEBITSETUP);
            if (l_ddSetup != null)
            {//load the accounts of the selected status and bind them to the grid
                DataSet l_dsAccounts = null;
                // The account status goes as the text of its drop-down; the component fills the
                // DataSet by ref.
                result += l_ddSetup.LoadExceptionAccounts(
                    Converter.CastToString(GetControlValueContaining(m_ACCOUNTSTATUSDropDownBox)), ref l_dsAccounts);

                if (result.IsSuccess)
                {
                    result += BindExceptionAccountsGrid(m_EXCEPTIONACCOUNTSGrid, l_dsAccounts);
                }//end of if block
            }//end of if block
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                    ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_OnClickAccountNullComponent"));
            }//end of else block

            return result;
        }//end of method OnClickLoadExceptions


        /// <summary>
        /// Event handler for buttons of Account Setup tab of DirectDebitSetup.
        /// </summary>
        /// <param name="keys">An array of data source keys.</param>
        /// <returns></returns>
        public Result OnClickAccount(params object[] keys)
        {
            //Initialize the result
            Result result = Result.Success;

            if (result.IsSuccess)
            {
                result += FillTab(VContext.SourceID, Converter.CastToString(keys[0]),
                    PagePath + m_DIRECTDEBITACCOUNTTab);
            }//end of if block

            if (result.IsSuccess)
            {//retrieve DirectDebitSetup component
                IDirectDebitSetup l_ddSetup = (IDirectDebitSetup)CompList.GetByID(m_DIRECTDEBITSETUP);
                if (l_ddSetup != null)
                {//check whether or not the DirectDebitSetup record is loaded
                    // A setup not yet loaded starts with prenote on, both on the page and in the
                    // component, so the two agree.
                    if (!l_ddSetup.IsLoaded)
                    {//Set the prenote to true
                        CheckBox l_prenote = FindControl("chkPrenote") as CheckBox;
                        if (l_prenote != null)
                        {
                            l_prenote.Checked = true;
                            l_ddSetup.IsPrenote = true;
                        }//end of if block
                    }//end of if block

                    //find the control that holds the edit box
                    EditBox l_daystoprenote = FindControl(m_DAYSTOPRENOTEEditBox) as EditBox;
                    EditBox l_prenoteachdays = FindControl(m_PRENOTEACHDAYSEditBox) as EditBox;
                    // The days box is made enabled and required only with prenote on; otherwise it
                    // stays as the tab renders it. Both boxes must be found, though only the first
                    // is changed.
                    if (l_daystoprenote != null && l_prenoteachdays != null)
                    {//if prenote, enable the days to prenote edit box
                        if (l_ddSetup.IsPrenote)
                        {
                            l_daystoprenote.Enabled = true;
                            l_daystoprenote.Required = true;
                        }//end of if block
                    }//end of if block
                }//end of if block
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                        ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_OnClickAccountNullComponent"));
                }//end of else block
            }//end of if block

            return result;
        }//end of method OnClickAccount


        /// <summary>
        /// Event handler for buttons of Amount Setup tab of DirectDebitSetup.
        /// </summary>
        /// <param name="keys">An array of data source keys.</param>
        /// <returns></returns>
        public Result OnClickAmount(params object[] keys)
        {
            //Initialize the result
            Result result = Result.Success;

            if (result.IsSuccess)
            {
                result += FillTab(VContext.SourceID, Converter.CastToString(keys[0]),
                    PagePath + m_DIRECTDEBITAMOUNTTab);
            }//end of if block

            if (result.IsSuccess)
            {//retrieve DirectDebitSetup component
                IDirectDebitSetup l_ddSetup = (IDirectDebitSetup)CompList.GetByID(m_DIRECTDEBITSETUP);
                if (l_ddSetup != null)
                {//Set to true the remembered criteria of previous visit
                    CheckBox l_billdue = FindControl(m_BILLDUEAMOUNTRadioButton) as CheckBox;
                    CheckBox l_principal = FindControl(m_PRINCIPALDUEAMOUNTRadioButton) as CheckBox;
                    if (l_billdue != null && l_principal != null)
                    {
                        // Any criteria other than "BillDue", empty included, ticks the principal
                        // button. SetExtractAmountCriteria writes the same two texts back.
                        if (l_ddSetup.ExtractAmountCriteria == "BillDue")
                        {
                            l_billdue.Checked = true;
                        }//end of if block
                        else
                        {
                            l_principal.Checked = true;
                        }//end of else block
                    }//end of if block
                    else
                    {
                        // A missing button is only a warning; the tab still opens.
                        result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Warning,
                            ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_OnClickAmountUnabletoFindCheckBox"));
                    }//end of else block
                }//end of if block
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                        ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_OnClickAccountNullComponent"));
                }//end of else block
            }//end of if block

            return result;
        }//end of method OnClickAmount


        /// <summary>
        /// Event handler for buttons of Ach Format file tab of DirectDebitSetup.
        /// </summary>
        /// <param name="keys">An array of data source keys.</param>
        /// <returns></returns>
        public Result OnClickAchFormatFile(params object[] keys)
        {
            //Initialize the result
            Result result = Result.Success;

            if (result.IsSuccess)
            {
                result += FillTab(VContext.SourceID, Converter.CastToString(keys[0]),
                    PagePath + m_DIRECTDEBITACHFORMATFILETab);
            }//end of if block

            return result;
        }//end of method AchFormatFile


        /// <summary>
        /// Event handler for buttons of Bill Type Setup tab of DirectDebitSetup.
        /// </summary>
        /// <param name="keys">An array of data source keys.</param>
        /// <returns></returns>
        public Result OnClickBillType(params object[] keys)
        {
            //Initialize the result
            Result result = Result.Success;

            if (result.IsSuccess)
            {
                result += FillTab(VContext.SourceID, Converter.CastToString(keys[0]),
                    PagePath + m_DIRECTDEBITBILLTYPETab);
            }//end of if block

            if (result.IsSuccess)
            {//get the tree control
                Tree l_billtypeTree = FindControl(m_BILLTYPETree) as Tree;
                if (l_billtypeTree != null)
                {//set the billtypetree control's CascadeChecks property to true
                    l_billtypeTree.CascadeChecks = true;
                }//end of if block
                else
                {
                    result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, 
                        ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_OnClickBillTypeUnabletoFindTreeControl"));
                }//end of else block
            }//end of if block

            //set the show option to current_only
            SaveStateValue(m_SVDISPLAYMode, enumSHOW_MODE.Current_Only);

            //if record is found in the database, when user clicks on the billtype tab, rebuild the datatable.
            if (result.IsSuccess)
            {
                // Order matters: the mode is saved first, then the table is rebuilt from the
                // database, and only then are the nodes rendered, since rendering reads the table
                // from state.
                result += BuildBillTypeDirectDebitSetupTable();
            }//end of if block

            if (result.IsSuccess)
            {
                result += RenderBillTypeFamilyNode(enumSHOW_MODE.Current_Only);
            }//end of if block

            return result;
        }//end of method OnClickBillType


        /// <summary>
        /// Clear button handler
        /// </summary>
        /// <returns></returns>
        public override Result DefaultClearRule()
        {
            //Initialize the result
            Result result = Result.Success;

            //Create a DirectDebitSetup component
            IDirectDebitSetup l_ddSetup = (IDirectDebitSetup)CompList.GetByID(m_DIRECTDEBITSETUP);
            if (l_ddSetup != null)
            {//Clear the component
                result += l_ddSetup.Clear();

                //refresh cycles
                if (result.IsSuccess)
                {
                    // After Clear, the cycle boxes follow the cleared number of cycles.
                    result += HideShowDirectDebitCycles(l_ddSetup.DirectDebitNumberOfCycles);
                }//end of if block
            }//end of if block
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                    ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_DefaultClearRuleNullComponent"));
            }//end of else block
            return result;
        }//end of method DefaultClearRule


        /// <summary>
        /// Event handler for prenote checkbox.
        /// </summary>
        /// <returns></returns>
        public Result OnClickEnablePrenote()
        {
            //Initialize the result
            Result result = Result.Success;

            IDirectDebitSetup l_ddSetup = (IDirectDebitSetup)CompList.GetByID(m_DIRECTDEBITSETUP);
            if (l_ddSetup != null)
            {//Check whether prenote checkbox is checked, if so prenote edit control is to be enabled.
                // Works from the component's prenote flag, not from the check box.
                if (l_ddSetup.IsPrenote)
                {
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_DAYSTOPRENOTEEditBox), "enabled", true));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_DAYSTOPRENOTEEditBox), "Required", true)); 
                }//end of if block
                else
                {//otherwise, set number of prenote days to the default value and disable the edit box
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_DAYSTOPRENOTEEditBox), "enabled", false));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_DAYSTOPRENOTEEditBox), "Required", false));
                    // Turning prenote off also drops the days, so a stale count is not saved with
                    // it.
                    l_ddSetup.PrenoteNumberOfDays = NullDefault.IntDefault;
                }//end of else block
            }//end of if block
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
                    ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_EnableDisableEditBoxNullComponent"));
            }//end of else block

            return result;
        }//end of method OnClickEnablePrenote


        /// <summary>
        /// Event handler for Save button
        /// </summary>
        /// <returns></returns>
        public Result OnSaveDirectDebitSetup()
        {
            //Initialize the result
            Result result = Result.Success;

            // When the page controls fail validation nothing is saved and the result stays a
            // success.
            if (ValidatePageControls())
            {
                // Each step below runs only while l_bGoodToGo stays true: amount, then cycles,
                // then the ACH format file, then the save.
                bool l_bGoodToGo = NullDefault.BoolDefault;

                IDirectDebitSetup l_ddSetup = (IDirectDebitSetup)CompList.GetByID(m_DIRECTDEBITSETUP);
                if (l_ddSetup != null)
                {
                    string l_sReturnResult = NullDefault.StringDefault;
                    //validate amount entered by the user
                    result += l_ddSetup.ValidateAmount(ref l_sReturnResult , ref l_bGoodToGo);

                    if (result.IsSuccess)
                    {
                        if (!l_bGoodToGo)
                        {//make sure that return result contains information
                            if (l_sReturnResult.Trim() != NullDefault.StringDefault)
                            {//Validate the result
                                // Return texts are compared in upper case, so "InvalidAmount"
                                // matches too. Any other text stops the save with no tab change or
                                // message.
                                if (l_sReturnResult.ToUpper().Equals("INVALIDAMOUNT"))
                                {//navigate to an appropriate tab
                                    // The tab is chosen by its caption text, so the caption must
                                    // stay "Amount Setup".
                                    result += Page.AddCommand(new CmdSetCurrentTab(@"tpDirectDebit", @"Amount Setup"));

                                    //get back the error message from Strings
                                    if (result.IsSuccess)
                                    {
                                        result += DisplayMessage("INVALIDAmount");
                                    }
                                }
                            } 
                        }//end of if block

                        if (result.IsSuccess)
                        {
                            if (l_bGoodToGo)
                            {//check whether or not enough cycle data has been provided, if so validate cycles
                                // Cleared before each check so a text from the previous step is
                                // not read again.
                                l_sReturnResult = NullDefault.StringDefault;
                                result += l_ddSetup.ValidateCycles(ref l_sReturnResult, ref l_bGoodToGo);

                                if (result.IsSuccess)
                                {
                                    if (!l_bGoodToGo)
                                    {//make sure that return result contains information
                                        if (l_sReturnResult.Trim() != NullDefault.StringDefault)
                                        {//Validate the result
                                            if (l_sReturnResult.ToUpper().Equals("INVALIDCYCLES"))
                                            {//navigate to an appropriate tab and display error message
                                                result += Page.AddCommand(new CmdSetCurrentTab(@"tpDirectDebit", @"Cycle Setup"));

                                                if (result.IsSuccess)
                                                {
                                                    result += DisplayMessage("INVALIDCycles");
                                                }
                                            }
                                        }//end of if block
                                    }//end of if block
                                }//end of if block
                            }//end of if block
                        }//end of if block 

                        if (result.IsSuccess)
                        {//check whether or not all information is available, if so, validate ach format file
                            if (l_bGoodToGo)
                            {//validate ach file
                                l_sReturnResult = NullDefault.StringDefault;
                                result += l_ddSetup.ValidateAchFormatFile(ref l_sReturnResult, ref l_bGoodToGo);
                                if (result.IsSuccess)
                                {
                                    if (!l_bGoodToGo)
                                    {//make sure that return message is not null
                                        if (l_sReturnResult.Trim() != NullDefault.StringDefault)
                                        {//check for error type, if file not found
                                            // A missing file and a missing directory both lead to
                                            // the ACH Format File Setup tab, each with its own
                                            // message.
                                            if (l_sReturnResult.ToUpper().Equals("FILEDOESNOTEXIST"))
                                            {//navigate to the tab where user can provide the rectification
                                                result += Page.AddCommand(new CmdSetCurrentTab(@"tpDirectDebit", @"ACH Format File Setup"));
                                                if (result.IsSuccess)
                                                {
                                                    result += DisplayMessage("FILEDoesNotExist");
                                                }
                                            }//end of if block

                                            //check for error type, if directory not found
                                            if (l_sReturnResult.ToUpper().Equals("DIRECTORYDOESNOTEXIST"))
                                            {
                                                result += Page.AddCommand(new CmdSetCurrentTab(@"tpDirectDebit", @"ACH Format File Setup"));
                                                if (result.IsSuccess)
                                                {
                                                    result += DisplayMessage("DIRECTORYDoesNotExist");
                                                }
                                            }//end of if block
                                        }//end of if block
                                    }//end of if block
                                }//end of if block
                            }//end of if block
                        }//end of if block

                        if (result.IsSuccess)
                        {//check whether or not all information is available, if so, manage the record in the database.
                            if (l_bGoodToGo)
                            {
                                // The amount radio choice goes into the component before it is
                                // written, and before its rules are copied to the default bill
                                // types.
                                result += SetExtractAmountCriteria(l_ddSetup);
                                if (result.IsSuccess)
                                {
                                    //check whether or not the component is loaded.
                                    if (l_ddSetup.DirectDebitSetupKey > 1)
                                    {//update the component
                                        // A key above 1 means the setup was loaded, so it is
                                        // updated; otherwise it is added.
                                        result += l_ddSetup.Update();
                                    }//end of if block
                                    else
                                    {
                                        result += l_ddSetup.Add();
                                    }//end of else block

                                    if (result.IsSuccess)
                                    {
                                        IBillTypeDirectDebitSetupCollection l_BillTypeDirectDebitSetups =
                                            (IBillTypeDirectDebitSetupCollection)ServerApplication.NewComponent(
                                            m_BILLTYPEDIRECTDEBITSETUPSMoniker, CurrentUser);

                                        // Every bill type setup on the default (flag stored as
                                        // "Y") is loaded and takes the setup's four amount rules.
                                        // This must run before SaveBillTypeDirectDebitSetup below.
                                        // That save leaves ticked default rows alone, so these
                                        // values are not overwritten by the older ones the table
                                        // may hold.
                                        DBOperativeCollection l_operatives = new DBOperativeCollection();
                                        l_operatives.Add(new IDOperativeByCommonID(@"Billing", 
                                            @"BillTypeDirectDebitSetup.UseDDSetupDefault", ComparisonOperator.EqualsTo, "Y"));
                                        result += l_BillTypeDirectDebitSetups.Load(l_operatives);

                                        foreach (IBillTypeDirectDebitSetup l_btDDSetup in l_BillTypeDirectDebitSetups)
                                        {
                                            // Checked again here, since Load only compares the
                                            // column text with "Y".
                                            if (l_btDDSetup.UseDDSetupDefault)
                                            {
                                                l_btDDSetup.CombineAmount = l_ddSetup.CombineAmount;
                                                l_btDDSetup.ExtractAmountCriteria = l_ddSetup.ExtractAmountCriteria;
                                                l_btDDSetup.MaximumAmount = l_ddSetup.MaximumAmount;
                                                l_btDDSetup.RefreshExtractAmount = l_ddSetup.RefreshExtractAmount;

                                                result += l_btDDSetup.Update();
                                            }
                                        }
                                    }//end of if block
                                }

                                if (result.IsSuccess)
                                {//update bill type direct debit setup information.
                                    // Runs only after the setup and the default bill types were
                                    // saved.
                                    result += SaveBillTypeDirectDebitSetup();

                                    if (result.IsSuccess)
                                    {//when entire information is saved successfully, notify user of the result.
                                        // Reached only when every step saved; the message is shown
                                        // and then the view closes.
                                        result += DisplayMessage("RECORDSaved");

                                        //Close the dialog after all information has been managed.
                                        result += CloseView();
                                    }//end of if block
                                }//end of if block
                            }//end of if block
                        }//end of if block
                    }//end of result.IsSuccess
                }//end of if dirdebitsetup is not null block
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                        ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_OnSaveDirectDebitSetupUnabletoCreateObj"));
                }//end of else block
            }//end of if block

            return result;
        }//end of method OnSaveDirectDebitSetup

        /// <summary>
        /// Event handler for the Modify context menu of a bill type node; opens the bill type setup popup.
        /// </summary>
        /// <returns></returns>
        public Result OnClickModifyBillType()
        {
            //Initialize the result
            Result result = Result.Success;
            int l_iBillTypeKey = NullDefault.IntDefault;
            int l_iBillingFamily = NullDefault.IntDefault;
            TreeSelectionState l_tsSelectionState = null; 

            IBillTypeDirectDebitSetup l_BTDDSetup = (IBillTypeDirectDebitSetup)NewComponent(@"Welririx.Billing.BillTypeDirectDebitSetup", CurrentUser);

            //retrieve Bill type Direct Debit record from the datatable which holds temporary data.
            result += GetSelectedNodeId(l_tsSelectionState, ref l_iBillTypeKey, ref l_iBillingFamily);

            // The null state passed above makes GetSelectedNodeId read the tree. A family node
            // sets no key, leaving it at NullDefault.IntDefault, which fails the test below, so
            // only bill type nodes open the popup.
            if (result.IsSuccess)
            {
                if (l_iBillTypeKey > NullDefault.IntDefault)
                {//create Bill type components
                    if (l_BTDDSetup != null)
                    {//retrieve the datatable which holds bill type direct debit information
                        System.Data.DataTable l_btDDSetuptable = GetStateValue(m_SVBILLTYPEDIRECTDEBITSetup) as System.Data.DataTable;
                        try
                        {//define a criteria, which limits the search from the database.
                            string l_sCriteria = "gcBillTypeKey = " + l_iBillTypeKey;

                            //select a recordset from the database based on the criteria.
                            System.Data.DataRow[] l_sOutput = l_btDDSetuptable.Select(l_sCriteria);

                            //set the billtype key and the billingfamily of the existing component
                            l_BTDDSetup.BillType.BillTypeKey = l_iBillTypeKey;
                            // Enum.Parse accepts the integer as text, so any family number parses,
                            // even one with no named value.
                            l_BTDDSetup.BillType.BillingFamily = (BillingFamily)System.Enum.Parse(typeof(BillingFamily),
                                Converter.CastToString(l_iBillingFamily));

                            //create the DirectDebitSetup component
                            IDirectDebitSetup l_DDSetup = (IDirectDebitSetup)
                                base.CompList.GetByID(m_DIRECTDEBITSETUP);

                            // The setup takes the amount radio choice now on the page before its
                            // rules are copied into a bill type that has no row.
                            if (l_DDSetup != null)
                            {
                                //determine the bill due radiobutton
                                result += SetExtractAmountCriteria(l_DDSetup);

                                //check whether or not the datatable contains a record for the selected billtype
                                if (l_sOutput.Length > NullDefault.IntDefault)
                                {//assign values to the properties of the bill type component
                                    // Values come from the state table as it stands, with unsaved
                                    // ticks and edits included. The (decimal) and (bool) casts
                                    // need the cells to hold those types, as the schema gives
                                    // them.
                                    l_BTDDSetup.BillTypeDirectDebitSetupKey = Converter.CastToInt(
                                        l_sOutput[0]["gcBillTypeDirectDebitSetupKey"]);
                                    l_BTDDSetup.MaximumAmount = (decimal)
                                        l_sOutput[0]["gcMaxAmount"];
                                    l_BTDDSetup.ExtractAmountCriteria = Converter.CastToString(
                                        l_sOutput[0]["gcExtractAmountCriteria"]);
                                    l_BTDDSetup.RefreshExtractAmount = (bool)
                                        l_sOutput[0]["gcRefreshExtractAmount"];
                                    l_BTDDSetup.CombineAmount = (bool)
                                        l_sOutput[0]["gcCombineAmount"];
                                    l_BTDDSetup.UseDDSetupDefault = (bool)
                                        l_sOutput[0]["gcDefault"];
                                }//end of if block
                                else
                                {//if the record is not found, assign the primary key of the DirectDebitSetup and
                                    //retrieve the information from the database and assign the value
                                    l_BTDDSetup.BillTypeDirectDebitSetupKey = 1;
                                    // With no row, key 1 marks a setup not yet stored, its rules
                                    // are the direct debit setup's, and it starts on the default.
                                    l_BTDDSetup.MaximumAmount = l_DDSetup.MaximumAmount;
                                    l_BTDDSetup.ExtractAmountCriteria = l_DDSetup.ExtractAmountCriteria;
                                    l_BTDDSetup.RefreshExtractAmount = l_DDSetup.RefreshExtractAmount;
                                    l_BTDDSetup.CombineAmount = l_DDSetup.CombineAmount;

                                    l_BTDDSetup.UseDDSetupDefault = true;
                                }//end of else block

                                //check whether the amount is default, if so get the maximum amount from the
                                //direct debit setup tables
                                if (l_BTDDSetup.MaximumAmount == NullDefault.DecimalDefault)
                                {
                                    // A maximum still at the null default falls back to the direct
                                    // debit setup's maximum.
                                    l_BTDDSetup.MaximumAmount = l_DDSetup.MaximumAmount;
                                }//end of if block

                                //open an a popup applet to modify bill type direct debit setup information.
                                if (result.IsSuccess)
                                {
                                    // Both components go to the popup. OnCloseModifyBillType
                                    // receives the edited bill type setup as its first argument.
                                    result += CallChildApplet(m_BILLTYPEDIRECTDEBITSETUPAPPLETMoniker, new EventDelegate(OnCloseModifyBillType), l_BTDDSetup, l_DDSetup);
                                }
                            }//end of if block
                            else
                            {
                                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
                                    ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_OnClickModifyBillTypeNullComponent"));
                            }//end of else block
                        }//end of try block
                        catch (Exception ex)
                        {
                            // Any exception above, such as a missing state table in Select,
                            // becomes an error result carrying its message.
                            result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, ex.Message);
                        }//end of catch block
                    }//end of if block
                }//end of if block.
            }//end of if block.

            return result;
        }//end of method OnClickModifyBillType


        /// <summary>
        /// This event handler is raised when bill type modify popup applet is being closed.
        /// </summary>
        /// <param name="p_objBillTypeDirectDebitSetup">A BillTypeDirectDebitSetup object that holds new values.</param>
        /// <returns></returns>
        public Result OnCloseModifyBillType(params object[] p_objBillTypeDirectDebitSetup)
        {
            //Initialize the result
            Result result = Result.Success;

            // An empty argument list changes nothing.
            if (p_objBillTypeDirectDebitSetup.Length > 0)
            {
                IBillTypeDirectDebitSetup l_btDDSetup = (IBillTypeDirectDebitSetup)p_objBillTypeDirectDebitSetup[0];
                if (l_btDDSetup != null)
                {//get checked status of the node
                    bool l_bIsNodeChecked = NullDefault.BoolDefault;
                    // Without tree state the node counts as unticked.
                    TreeSelectionState l_tsSelectionState = GetControlValueContaining(m_BILLTYPETree) as TreeSelectionState;
                    if (l_tsSelectionState != null)
                    {//check whether the node is in the CheckState
                        // The node acted on counts as ticked only when its id is among
                        // CheckedNodeIds.
                        if (l_tsSelectionState.CheckedNodeIds.Contains(l_tsSelectionState.ActionNodeId))
                        {
                            l_bIsNodeChecked = true;
                        }//end of if block
                        else
                        {
                            l_bIsNodeChecked = false;
                        }//end of else block
                    }//end of if block

                    //get the billtype show option
                    enumSHOW_MODE l_eShowOption = enumSHOW_MODE.Current_Only;
                    // The mode comes from the check boxes on the page, not from the mode in state.
                    result += GetBillTypeShowOption(ref l_eShowOption);

                    //manage datatable according to new values.
                    result += ManageBillTypeDirectDebitSetupDataTable(l_btDDSetup, l_bIsNodeChecked, l_eShowOption);

                    //synchronize the datatable
                    if (result.IsSuccess)
                    {
                        // After the edited row is written, the rest of the table takes the tree's
                        // ticks, so the re-rendered nodes show both.
                        result += SynchronizeBillTypeDirectDebitSetupTable(l_tsSelectionState, l_eShowOption);
                    }

                    //finally update information on the screen
                    if (result.IsSuccess)
                    {//reset the treenode and update the related child node
                        // The family node is found by its enum integer as text, the id
                        // RenderBillTypeFamilyNode gives it. Its children are removed and rendered
                        // again with the new labels.
                        result += Page.AddCommand(new CmdResetNode(GetDecoratedName(m_BILLTYPETree), 
                            Converter.CastToString((int)l_btDDSetup.BillType.BillingFamily)));

                        //rerender children for selected family group
                        result += ReRenderChildrenForBillingFamily(l_btDDSetup.BillType.BillingFamily, l_eShowOption);
                    }//end of if block.
                }
            }

            return result;
        }//end of method OnCloseModifyBillType


        /// <summary>
        /// This event handler is raised when user wants to see expired bill types.
        /// </summary>
        /// <returns></returns>
        public Result OnClickShowExpiredBillType()
        {
            //Initialize the result
            Result result = Result.Success;

            //get the checked state of the show expired checkbox
            bool l_bIsChecked = false;
            object l_oComponentStatus = GetControlValueContaining(m_SHOWEXPIRECheckBox);
            // The mode must be in state, as OnClickBillType saves it; unboxing a missing value
            // throws.
            enumSHOW_MODE l_eShowOption = (enumSHOW_MODE)GetStateValue(m_SVDISPLAYMode);

            if (l_oComponentStatus != null)
            {
                // The check box value must be a bool when present.
                l_bIsChecked = (bool)l_oComponentStatus;
            }//end of if block

            // Ticking expired switches to the expired view and unticks future, so only one of the
            // two views is chosen.
            if (l_bIsChecked)
            {
                //retrieve treestate object
                TreeSelectionState l_tsSelectionState = GetControlValueContaining(m_BILLTYPETree) as TreeSelectionState;

                if (l_tsSelectionState != null)
                {//synchronize the datatable
                    // Synced with the mode held before the switch, so the ticks made in the view
                    // being left are stored in the table before its nodes are removed.
                    result += SynchronizeBillTypeDirectDebitSetupTable(l_tsSelectionState, l_eShowOption);
                }//end of if block
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
                        ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_OnClickShowExpiredBillTypeNullTreeStateObj"));
                }//end of else block
                
                //remove all the children and add the nodes with the new data
                if (result.IsSuccess)
                {//reset the treenode
                    // Resetting Root removes every node before the expired families are added.
                    result += Page.AddCommand(new CmdResetNode(GetDecoratedName(m_BILLTYPETree), m_ROOT));
                    result += RenderBillTypeFamilyNode(enumSHOW_MODE.Expired_Only);
                }//end of if block

                //set the show option to expired bill types.
                SaveStateValue(m_SVDISPLAYMode, enumSHOW_MODE.Expired_Only);

                //reset future check box
                result += SetControlValueContaining(m_SHOWFUTURECheckBox, false);
            }//end of if block
            else
            {
                //when user un check the show expired bill type, we need to immediately synchronize the datatable 
                //with the treestate object and show the correct records.
                bool l_bFutureBillType = false;
                object l_oComponentStatus2 = GetControlValueContaining(m_SHOWFUTURECheckBox);

                if (l_oComponentStatus2 != null)
                {
                    l_bFutureBillType = (bool)l_oComponentStatus2;
                }//end of if block

                // Unticking expired while future is ticked changes nothing here.
                if (!l_bFutureBillType)
                {
                    //retrieve treestate object
                    TreeSelectionState l_tsSelectionState = GetControlValueContaining(m_BILLTYPETree) as TreeSelectionState;

                    if (l_tsSelectionState != null)
                    {
                        // Leaving the expired view skips the sync: its nodes had no check boxes,
                        // so the tree holds nothing for the table.
                        if (l_eShowOption != enumSHOW_MODE.Expired_Only)
                        {//synchronize the datatable
                            result += SynchronizeBillTypeDirectDebitSetupTable(l_tsSelectionState, l_eShowOption);
                        }   //end of if block
                    }//end of if block
                    else
                    {
                        result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
                            ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_OnClickShowExpiredBillTypeNullTreeStateObj"));
                    }//end of else block
                    
                    //remove all the children and add the nodes with the new data
                    if (result.IsSuccess)
                    {//reset the treenode
                        result += Page.AddCommand(new CmdResetNode(GetDecoratedName(m_BILLTYPETree), m_ROOT));
                        result += RenderBillTypeFamilyNode(enumSHOW_MODE.Current_Only);

                        //set the show option to current_only bill type for any future requests from the same family group.
                        SaveStateValue(m_SVDISPLAYMode, enumSHOW_MODE.Current_Only);
                    }//end of if block
                }//end of if block
            }//end of else block
            return result;
        }//end of method OnClickShowExpiredBillType


        /// <summary>
        /// This event handler is called on hit of future check box
        /// </summary>
        /// <returns></returns>
        public Result OnClickShowFutureBillType()
        {
            //Initialize the result
            Result result = Result.Success;

            //get the checked state of the show future checkbox
            bool l_bIsChecked = false;
            object l_oComponentStatus = GetControlValueContaining(m_SHOWFUTURECheckBox);
            enumSHOW_MODE l_eShowOption = (enumSHOW_MODE)GetStateValue(m_SVDISPLAYMode);

            if (l_oComponentStatus != null)
            {
                l_bIsChecked = (bool)l_oComponentStatus;
            }//end of if block
    
            if (l_bIsChecked)
            {
                //retrieve treestate object
                TreeSelectionState l_tsSelectionState = GetControlValueContaining(m_BILLTYPETree) as TreeSelectionState;
                if (l_tsSelectionState != null)
                {//synchronize the datatable
                    // As with expired, the ticks of the view being left are stored under the
                    // previous mode first.
                    result += SynchronizeBillTypeDirectDebitSetupTable(l_tsSelectionState, l_eShowOption);
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                        ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_OnClickShowFutureBillTypeNullTreeStateObj"));
                }//end of else block
                //remove all the children and add the nodes with the new data
                if (result.IsSuccess)
                {   //reset the treenode
                    result += Page.AddCommand(new CmdResetNode(GetDecoratedName(m_BILLTYPETree), m_ROOT));
                    // Future nodes keep check boxes and the Modify menu; only the expired view
                    // drops them.
                    result += RenderBillTypeFamilyNode(enumSHOW_MODE.FUTURE_Only);
                    //uncheck other check box
                    result += SetControlValueContaining(m_SHOWEXPIRECheckBox, false);

                    //set the show option to future_only
                    SaveStateValue(m_SVDISPLAYMode, enumSHOW_MODE.FUTURE_Only);
                }
            }
            else
            {//when user un check the show future bill type, we need to immediately synchronize the datatable 
                //with the treestate object and show the correct records.
                bool l_bExpiredBillType = false;
                object l_oComponentStatus2 = GetControlValueContaining(m_SHOWEXPIRECheckBox);
                if (l_oComponentStatus2 != null)
                {
                    l_bExpiredBillType = (bool)l_oComponentStatus2;
                }

                // Unticking future while expired is ticked changes nothing; otherwise the tree
                // returns to current bill types.
                if (!l_bExpiredBillType)
                {//retrieve treestate object
                    TreeSelectionState l_tsSelectionState = GetControlValueContaining(m_BILLTYPETree) as TreeSelectionState;
                    if (l_tsSelectionState != null)
                    {//synchronize the datatable
                        // The view being left is the future one, whose ticks are stored here
                        // before its nodes are removed.
                        result += SynchronizeBillTypeDirectDebitSetupTable(l_tsSelectionState, l_eShowOption);
                    }
                    else
                    {
                        result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
                            ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_OnClickShowFutureBillTypeNullTreeStateObj"));
                    }//end of else block

                    //remove all the children and add the nodes with the new data
                    if (result.IsSuccess)
                    {//reset the treenode
                        result += Page.AddCommand(new CmdResetNode(GetDecoratedName(m_BILLTYPETree), m_ROOT));
                        result += RenderBillTypeFamilyNode(enumSHOW_MODE.Current_Only);

                        //set the show option to current_only
                        SaveStateValue(m_SVDISPLAYMode, enumSHOW_MODE.Current_Only);
                    }//end of if block
                }//end of if block
            }//end of else block
            return result;
        }//end of method OnClickShowFutureBillType


        /// <summary>
        /// This event handler is called when user clicks on the ACH format file browse button
        /// </summary>
        /// <returns></returns>
        public Result OnClickACHFormatFile()
        {
            //Initialize the result
            Result result = Result.Success;

            IDirectDebitSetup l_ddSetup = (IDirectDebitSetup)CompList.GetByID(m_DIRECTDEBITSETUP);
            if(l_ddSetup != null)
            {       
                string l_sInitFilePath = l_ddSetup.ACHFormatFile;
                // With no file set the browser opens at C:\; otherwise it opens at the folder of
                // the current file.
                if (l_sInitFilePath.Equals(NullDefault.StringDefault))
                {
                    l_sInitFilePath = @"C:\";
                }//end of if block
                else
                {
                    l_sInitFilePath = Path.GetDirectoryName(l_sInitFilePath);
                }//end of else block

                result += CallChildApplet(m_ACHFileDirectoryAppletMoniker, 
                    new EventDelegate(OnCloseACHFormatFilePopup), l_sInitFilePath, true, "ABSOLUTEPATH");
            }//end of if block
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
                    "NULL DirectDebitSetup component found in OnClickACHFormatFile().");
            }//end of else block

            return result;
        }//end of method OnClickACHFormatFile


        public Result OnCloseACHFormatFilePopup(params object[] p_objFileInfo)
        {
            Result result = Result.Success;

            if (p_objFileInfo != null)
            {
                if (p_objFileInfo.Length > NullDefault.IntDefault)
                {//assign the selected file path to the edit window
                    // The chosen path is the second item of the popup's result.
                    result += SetControlValueContaining(m_ACHFORMATFILEEditBox, Converter.CastToString(p_objFileInfo[1]));
                }//end of if block    
            }//end of if block

            return result;
        }//end of method OnCloseACHFormatFilePopup


        /// <summary>
        /// This event handler is called when user clicks on folder browse button
        /// </summary>
        /// <returns></returns>
        public Result OnClickOutputDirectory()
        {
            //Initialize the result
            Result result = Result.Success;

            IDirectDebitSetup l_ddSetup = (IDirectDebitSetup)CompList.GetByID(m_DIRECTDEBITSETUP);
            if (l_ddSetup != null)
            {
                string l_sInitFilePath = l_ddSetup.ACHOutputDirectory; 
                if (l_sInitFilePath.Equals(NullDefault.StringDefault))
                {//if the directory is null, initialize it to the c drive.
                    // With no folder set the browser opens at C:\; a set folder is passed as it
                    // is.
                    l_sInitFilePath = @"C:\";
                }//end of if block

                result += CallChildApplet(m_OutputFolderDirectoryAppletMoniker,
                    new EventDelegate(OnCloseOutputDirectoryPopup), l_sInitFilePath);
            }//end of if block
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                    "NULL DirectDebitSetup component found in OnClickOutputDirectory().");
            }//end of else block

            return result;
        }//end of method OnClickOutputDirectory

        /// <summary>
        /// This event handler is raised when the folder/path selection applet is being closed.
        /// </summary>
        /// <param name="p_objFileInfo"></param>
        /// <returns></returns>
        public Result OnCloseOutputDirectoryPopup(params object[] p_objFileInfo)
        {
            Result result = Result.Success;

            if (p_objFileInfo != null)
            {
                if (p_objFileInfo.Length > NullDefault.IntDefault)
                {//assign the selected file path to the edit window
                    // The output folder popup returns the folder as its first item.
                    result += SetControlValueContaining(m_OUTPUTDIRECTORYEditBox, Converter.CastToString(p_objFileInfo[0]));
                }//end of if block    
            }//end of if block

            return result;
        }//end of method OnCloseOutputDirectoryPopup
        #endregion
        #region "Private helper methods"

        /// <summary>
        /// This method dynamically binds cycles to the dropdown boxables.
        /// This method uses a constant value called m_MaxCycles to determine the number
        /// of dropdown controls it needs to create.
        /// </summary>
        /// <returns></returns>
        private Result BindDirectDebitCycles()
        {
            //Initialize the result
            Result result = Result.Success;

            for (int i = 1; i <= m_MaxCycles; i++)
            {//find the dropdown control
                // Boxes are found by name, ddbCycle1 to ddbCycle4, so m_MaxCycles must match the
                // number of boxes on the tab.
                DropDownBox l_cycle = FindControl(String.Concat(m_CycleCommonName, i)) as DropDownBox;
                if (l_cycle != null)
                {//Load values into the dropdown
                    for (int j = 1; j <= m_MaxCycleValue; j++)
                    {
                        try
                        {//attempt to add a new item into the table
                            // Text and value are both the day number, 1 to 28.
                            l_cycle.Items.Add(
                                new DropDownItem(Converter.CastToString(j),  Converter.CastToString(j), NullDefault.StringDefault));
                        }//end of try block
                        catch (Exception ex)
                        {
                            // A failed add is recorded and the loop goes on, as it does for a
                            // missing box below.
                            result += new Result(this, ResultCodesApplet.FAILEDAdd, ResultSeverity.Error, 
                                ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_ErrorAddingValue"), ex);
                        }//end of catch block
                    }//end of for block
                }//end of if block
                else
                {
                    result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, 
                        ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_BindDropDownsDropDownNotFound"));
                }//end of else block
            }//end of for block

            return result;
        }//end of method BindDirectDebitCycles


        /// <summary>
        /// This method binds exception accounts dataset to an appropriate grid control.
        /// </summary>
        /// <param name="p_sGridName">A grid control name, which holds exception accounts information.</param>
        /// <param name="p_dsAccounts">A DataSet Object that holds related exception accounts information.</param>
        /// <returns></returns>
        private Result BindExceptionAccountsGrid(string p_sGridName, DataSet p_dsAccounts)
        {
            Result result = Result.Success;

            GridState l_gridState = GetControlValueContaining(p_sGridName) as GridState;
            if (l_gridState != null)
            {//synchronize the dataset with the columns of the grid
                // Only the first table of the DataSet is bound; a null DataSet throws.
                result += l_gridState.AddData(p_dsAccounts.Tables[0]);
            }//end of if block
            else
            {
                result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, 
                    ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_BindGridGridControlNotFound"));
            }//end of else block
            return result;
        }//end of method BindExceptionAccountsGrid


        /// <summary>
        /// Displays specified message and notifies user of an event.
        /// </summary>
        /// <param name="p_sMessageID">A message ID, which identifies the message name.</param>
        private Result DisplayMessage(string p_sMessageID)
        {
            //Initialize the result
            Result result = Result.Success;
            // The message starts as its id, which also names the localized string.
            string l_strMessage = p_sMessageID;

            result += ServerApplication.Strings.LoadLocalString(ref l_strMessage, this, p_sMessageID);

            if (result.IsSuccess)
            {//Finally, notify user of the event by displaying the message
                result += OpenMessageBox(l_strMessage,  CmdShowMessageBox.MessageBoxType.Information);
            }//end of if

            return result;
        }//end of method DisplayMessage


        /// <summary>
        /// This method retrieves the primary key of the direct debit setup record.
        /// if record is not found it keeps the default value
        /// </summary>
        /// <param name="p_iDirectDebitSetupKey">An integer represents direct debit primary key value.</param>
        /// <returns></returns>
        private Result GetDirectDebitSetupKey(out int p_iDirectDebitSetupKey)
        {
            Result result = Result.Success;
            //initialize the primary key
            int l_iTempDDkey = NullDefault.IntDefault;

            //create a DirectDebitSetupCollection component
            IDirectDebitSetupCollection l_ddCollection = (IDirectDebitSetupCollection)
                ServerApplication.NewComponent(m_DIRECTDEBITSETUPSMoniker, CurrentUser);

            // The out key is assigned on every path, failure included.
            if (l_ddCollection != null)
            {//load the component
                // Only the first setup of the collection is used.
                result += l_ddCollection.Load();
                if (result.IsSuccess)
                {
                    // With no data the key stays at the null default, and RenderDirectDebitSetup
                    // then loads nothing, leaving a new setup.
                    if (!result.IsNoDataFound)
                    {//retrieve the primary key of the component
                        l_iTempDDkey = ((IDirectDebitSetup)l_ddCollection[0]).DirectDebitSetupKey;
                    }//end of if block
                }//end of if block
                else
                {
                    result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error, 
                        @"Could not load Direct Debit Collection component in GetDirectDebitSetupKey().");
                }//end of else block
            }//end of if block
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
                    @"Could not create Direct Debit Collection component in GetDirectDebitSetupKey().");
            }//end of else block

            //assign the related vlaue to the out parameter
            p_iDirectDebitSetupKey = l_iTempDDkey;
            return result;
        }//end of method GetDirectDebitSetupKey


        /// <summary>
        /// This method verfies whether or not to display drop down boxes for cycles and hides/show
        /// cycle(s), accordingly
        /// </summary>
        /// <param name="p_iDirectDebitNumberOfCycles">An integer which represents the inforced number of cycles.</param>
        /// <returns></returns>
        private Result HideShowDirectDebitCycles(int p_iDirectDebitNumberOfCycles)
        {
            //Initialize the result
            Result result = Result.Success;

            for (int i = 1; i <= m_MaxCycles; i++)
            {
                // Box i is shown and required only for i up to the number of cycles. With 2
                // cycles, boxes 1 and 2 show, while 3 and 4 hide and need no value.
                result += SetDropDownAttributes(GetDecoratedName(String.Concat(m_CycleCommonName, Converter.CastToString(i))), 
                    i <= p_iDirectDebitNumberOfCycles);
            }//end of for block

            //check whether or not we need to hide or show zero cycle message
            if (p_iDirectDebitNumberOfCycles == NullDefault.IntDefault)
            {//show the ui label
                // The zero-cycle label shows only when the number equals the null default.
                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("lblZeroCycle"),"Visible", true));
            }//end of if block
            else
            {//hide the ui label
                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("lblZeroCycle"), "Visible", false));
            }//end of esle block

            return result;
        }//end of method HideShowDirectDebitCycles


        /// <summary>
        /// This method retrieves the direct debit setup from the database and assigns the record 
        /// to the GUI fields.
        /// </summary>
        /// <returns></returns>
        private Result RenderDirectDebitSetup()
        {
            //Initialize the result
            Result result = Result.Success;

            //get the direct debit setup Key
            int l_iDirectDebitKey = NullDefault.IntDefault;
            result += GetDirectDebitSetupKey(out l_iDirectDebitKey);

            //check whether or not the direct debit setup key is found.
            if (result.IsSuccess)
            {//if direct debit setup key is found, attempt to load the record from the database.
                // A key of 1 or less is a new setup: nothing is loaded and the result stays a
                // success.
                if (l_iDirectDebitKey > 1)
                {//create a new direct debit setup component
                    IDirectDebitSetup l_ddSetup = (IDirectDebitSetup)
                        CompList.GetByID(m_DIRECTDEBITSETUP);
                    if (l_ddSetup != null)
                    {//assign the primary key to the direct debit setup component
                        l_ddSetup.DirectDebitSetupKey = l_iDirectDebitKey;

                        //load a record from the db
                        result += l_ddSetup.LoadByKey();
                        if (result.IsSuccess)
                        {
                            // A key that was found but gives no row is an error here, not a
                            // no-data success.
                            if (result.IsNoDataFound)
                            {
                                result += new Result(this, ResultCodesApplet.NODATAFound, 
                                    ResultSeverity.Error, @"Could not find Direct Debit record in RenderDirectDebitSetup().");
                            }//end of if block
                        }//end of if block
                        else
                        {
                            result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error,
                                ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_RenderDirectDebitSetupLoadFail"));
                        }//end of else block
                    }//end of if block
                    else
                    {
                        result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                            ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_RenderDirectDebitSetupNullComponent"));
                    }//end of else block
                }//end of if block
            }//end of if block
            return result;
        }//end of method RenderDirectDebitSetup


        /// <summary>
        /// This method actually sets visible, required attributes on the dropdown box controls.
        /// </summary>
        /// <param name="p_sDecoratedName">A reference to the control name</param>
        /// <param name="p_bIsVisible">A boolean value that determines whether the control is to be visible and 
        /// required.</param>
        /// <returns></returns>
        private Result SetDropDownAttributes(string p_sDecoratedName, bool p_bIsVisible)
        {
            //Initialize the result
            Result result = Result.Success;

            //Set Visible, Required attributes, accordingly.
            result += Page.AddCommand(new CmdSetControlAttribute(p_sDecoratedName, "Visible", p_bIsVisible));
            // Required follows Visible, so a hidden cycle box is never required.
            result += Page.AddCommand(new CmdSetControlAttribute(p_sDecoratedName, "Required", p_bIsVisible));

            return result;
        }//end of method SetDropDownAttributes


        /// <summary>
        /// This method adds a bill type node to the tree control.
        /// </summary>
        /// <param name="p_sNodeId">A reference to the node ID in the datasource tree which is linked to the visible UI Tree.
        /// </param>
        /// <param name="p_sNodeText">Node text.</param>
        /// <param name="p_sParentNodeID">The ID of the parent node</param>
        /// <param name="p_sContextMenu">The name of the context menu collection</param>
        /// <param name="p_sImageUrl">A reference to the image which is to be displayed.</param>
        /// <param name="p_iBillTypeCount">A parameter represents child count.</param>
        /// <param name="p_bFullyCheckStatus">A boolean value determines whether the current child node is fully check or not</param>
        /// <param name="p_bPartialCheckStatus">a boolean value determines based on a parent child relationship whether at least one child is
        /// not fully check state.</param>
        /// <param name="p_eShowOption">Determines whether the record is current, expired or future</param>
        /// <returns></returns>
        private Result AddBillTypeNode(string p_sNodeId, string p_sNodeText, string p_sParentNodeID, string p_sContextMenu,
            string p_sImageUrl, int p_iBillTypeCount, bool p_bFullyCheckStatus, bool p_bPartialCheckStatus, enumSHOW_MODE p_eShowOption)
        {
            Result result = Result.Success;

            //Create a new node
            TreeNodeWeb l_treeNode = new TreeNodeWeb(p_sNodeId, p_sNodeText);

            if (l_treeNode != null)
            {
                // Expired bill types are shown without check boxes and, below, without the Modify
                // menu, so that view cannot change any setup.
                if (p_eShowOption != enumSHOW_MODE.Expired_Only)
                {//Set various attributes
                    l_treeNode.HasCheckBox = true;
                }//end of if block

                l_treeNode.IconUrl = p_sImageUrl;

                // A count equal to the null default means no children, so the node shows no
                // expander. Child nodes are always passed that value.
                if (p_iBillTypeCount == NullDefault.IntDefault)
                {//set property which allows to control the expander for that node
                    l_treeNode.MightHaveChildren = false;
                }//end of if block

                // An empty parent id marks a family node, which goes under Root; any other parent
                // id is a family node id.
                if (p_sParentNodeID.Equals(NullDefault.StringDefault))
                {//for the root parent node
                    if (p_bFullyCheckStatus)
                    {
                        // A family whose bill types are all ticked gets CheckUnchangeable, and a
                        // partly ticked one gets PartialCheck. Otherwise the node keeps the state
                        // TreeNodeWeb starts with.
                        l_treeNode.CheckedState = TreeCheckedState.CheckUnchangeable;
                    }//end of if block
                    else
                    {
                        if (p_bPartialCheckStatus)
                        {
                            l_treeNode.CheckedState = TreeCheckedState.PartialCheck;
                        }//end of if block
                    }//end of else block

                    // Family nodes go under the fixed Root node, which CmdResetNode clears when
                    // the view changes.
                    result += Page.AddCommand(new CmdAddTreeNode(GetDecoratedName(m_BILLTYPETree), m_ROOT, l_treeNode));
                }//end of if block
                else
                {
                    if (p_eShowOption != enumSHOW_MODE.Expired_Only)
                    {//Add a context menu to the node
                        // The second argument names the handler method, so renaming
                        // OnClickModifyBillType breaks the menu.
                        MenuCommand l_cmdMenuCommand = new MenuCommand("Modify", "OnClickModifyBillType");
                        
                        if (l_cmdMenuCommand != null)
                        {
                            l_treeNode.ContextMenu.Add(l_cmdMenuCommand);
                        }//end of if block
                        else
                        {
                            result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                                ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_AddBillTypeContextMenuUnabletoCreateMenu"));
                        }//end of else block
                    }//end of if block

                    //add child nodes to the respective parent node.
                    if (result.IsSuccess)
                    {
                        //Set check status of the child node
                        if (p_bFullyCheckStatus)
                        {
                            // A ticked child gets CheckUnchangeable, the same state as a fully
                            // ticked family.
                            l_treeNode.CheckedState = TreeCheckedState.CheckUnchangeable;
                        }//end of if block
                        else
                        {
                            l_treeNode.CheckedState = TreeCheckedState.Unchecked;
                        }//end of else block

                        //every child in the billing family is added under its parent node.
                        result += Page.AddCommand(new CmdAddTreeNode(GetDecoratedName(m_BILLTYPETree), p_sParentNodeID, l_treeNode));
                    }//end of if block
                }//end of else block
            }//end of if block
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                    ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_AddBillTypeNodeUnabletoCreateNewNode"));
            }//end of else block

            return result;
        }//end of method AddBillTypeNode


        /// <summary>
        /// This method renders all the billing families.
        /// </summary>
        /// <param name="p_eShowOption">Determines whether the record is current, expired or future</param>
        /// <returns></returns>
        private Result RenderBillTypeFamilyNode(enumSHOW_MODE p_eShowOption)
        {
            Result result = Result.Success;

            //create a BillTypeCollection component
            IBillTypeCollection l_objBillTypes = (IBillTypeCollection)NewComponent(m_BILLTYPESMoniker, CurrentUser);

            if (l_objBillTypes != null)
            {//retrieve all the billing family enumerations
                // Families come in the order Enum.GetNames returns them, which is by value.
                string[] l_sNames = System.Enum.GetNames(typeof(BillingFamily));
                foreach (string l_sName in l_sNames)
                {//get the equivalent enum object
                    // Family node ids are the enum's integer as text. Child ids build on it as
                    // "family,key", and OnCloseModifyBillType finds the family node by the same
                    // text.
                    BillingFamily l_eBillingFamily = (BillingFamily)System.Enum.Parse(typeof(BillingFamily), l_sName);

                    //get the equivalent integer-string value to be used as a node ID
                    string l_sBFamilyValue = Converter.CastToString((int)l_eBillingFamily);

                    //initialize parameters used in getting the billing family status
                    bool l_bFullyCheckStatus = NullDefault.BoolDefault;
                    bool l_bPartialCheckStatus = NullDefault.BoolDefault;

                    // This call loads l_objBillTypes with the bill types of this family in the
                    // given mode. The same loaded collection then gives the family node's child
                    // count and its children, so it must come before AddBillTypeNode and
                    // RenderChildrenForBillingFamily. The family is loaded even when its license
                    // is not held.
                    result += GetBillTypeFamilyStatus(l_objBillTypes, l_eBillingFamily, p_eShowOption, out l_bFullyCheckStatus, 
                        out l_bPartialCheckStatus);

                    if (result.IsSuccess)
                    {
                        switch (l_eBillingFamily)
                        {
                            // Each family is shown only when its server license is purchased. Enum
                            // names without a case here never get a node.
                            case BillingFamily.bfCDR:
                                if (CurrentUser.HasPurchasedServerLicense("CDR"))
                                {
                                    result += AddBillTypeNode(l_sBFamilyValue, l_sName, NullDefault.StringDefault,
                                        NullDefault.StringDefault, "none", l_objBillTypes.Count, l_bFullyCheckStatus,
                                        l_bPartialCheckStatus, p_eShowOption);

                                    if (result.IsSuccess)
                                    {
                                        // Children come from the collection this family's status
                                        // call has just loaded.
                                        result += RenderChildrenForBillingFamily(l_objBillTypes, "none", p_eShowOption);
                                    }
                                }
                                break;

                            case BillingFamily.bfSundry:
                                if (CurrentUser.HasPurchasedServerLicense("Sundry"))
                                {
                                    result += AddBillTypeNode(l_sBFamilyValue, l_sName, NullDefault.StringDefault,
                                        NullDefault.StringDefault, "none", l_objBillTypes.Count, l_bFullyCheckStatus,
                                        l_bPartialCheckStatus, p_eShowOption);

                                    if (result.IsSuccess)
                                    {
                                        result += RenderChildrenForBillingFamily(l_objBillTypes, "none", p_eShowOption);
                                    }
                                }
                                break;

                            case BillingFamily.bfTax:
                                if (CurrentUser.HasPurchasedServerLicense("Tax"))
                                {
                                    result += AddBillTypeNode(l_sBFamilyValue, l_sName, NullDefault.StringDefault,
                                                NullDefault.StringDefault, "none", l_objBillTypes.Count, l_bFullyCheckStatus,
                                                l_bPartialCheckStatus, p_eShowOption);

                                    if (result.IsSuccess)
                                    {
                                        result += RenderChildrenForBillingFamily(l_objBillTypes, "none", p_eShowOption);
                                    }//end of if block
                                }//end of if block
                                break;

                            case BillingFamily.bfUtilityBilling:
                                if (CurrentUser.HasPurchasedServerLicense("Utility Billing"))
                                {
                                    // The Utility Billing family is labelled "Billing" rather than
                                    // its enum name; its node id is still the enum's integer.
                                    result += AddBillTypeNode(l_sBFamilyValue, "Billing", NullDefault.StringDefault,
                                                NullDefault.StringDefault, "none", l_objBillTypes.Count, l_bFullyCheckStatus,
                                                l_bPartialCheckStatus, p_eShowOption);

                                    if (result.IsSuccess)
                                    {
                                        result += RenderChildrenForBillingFamily(l_objBillTypes, "none", p_eShowOption);
                                    }
                                }
                                break;

                            default:
                                break;
                        }//end of switch block
                    }//end of if block
                    else
                    {
                        // Stops at the first family whose status fails; families after it get no
                        // node.
                        break;
                    }//end of else block
                }//end of foreach block
            }//end of if block
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
                    ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_RenderBillTypeFamilyNodeUnabletoCreateCollection"));
            }//end of else block

            return result;
        }//end of method RenderBillTypeFamilyNode


        /// <summary>
        /// This method verifies whether or not the children of a given family is checked or not and returns accordingly.
        /// </summary>
        /// <param name="p_objBillTypes">A reference to a BillTypeCollection component.</param>
        /// <param name="p_eBillingFamily">The billing family whose bill types are loaded.</param>
        /// <param name="p_eShowOption">Determines whether the record is current, expired or future</param>
        /// <param name="p_bFullyCheckStatus">A boolean value which represents whether all the children are checked or not.</param>
        /// <param name="p_bPartialCheckStatus">A boolean value which represents whether only some of the children are checked.</param>
        /// <returns></returns>
        private Result GetBillTypeFamilyStatus(IBillTypeCollection p_objBillTypes, BillingFamily p_eBillingFamily,
            enumSHOW_MODE p_eShowOption, out bool p_bFullyCheckStatus, out bool p_bPartialCheckStatus)
        {
            Result result = Result.Success;

            // Both outs start false so every path leaves them set.
            p_bFullyCheckStatus = NullDefault.BoolDefault;
            p_bPartialCheckStatus = NullDefault.BoolDefault;

            // The show mode goes to LoadBillTypes as its integer.
            result += p_objBillTypes.LoadBillTypes(NullDefault.StringDefault, p_eBillingFamily, (int)p_eShowOption);
            if (result.IsSuccess)
            {//retrieve the datatable which holds bill type direct debit setup records
                // The state table must exist before this runs; OnClickBillType builds it before
                // rendering. Without it Select throws, and the catch turns that into a
                // FAILEDOperation result.
                System.Data.DataTable l_dtBillTypeDirectDebitSetup = GetStateValue(m_SVBILLTYPEDIRECTDEBITSetup) as System.Data.DataTable;
                try
                {
                    //variables to initialize parent status.
                    int l_iIsChecked = NullDefault.IntDefault;

                    foreach (IBillType l_bt in p_objBillTypes)
                    {//select from the datatable, those records which belongs to the above.
                        // Counts the bill types of this family that have a row with
                        // gcCheckedStatus true in the state table.
                        string l_sCriteria = "gcBillTypeKey = " + l_bt.BillTypeKey + " And gcCheckedStatus = 'True'";
                        System.Data.DataRow[] l_sOutput = l_dtBillTypeDirectDebitSetup.Select(l_sCriteria);
                        if (l_sOutput.Length > NullDefault.IntDefault)
                        {
                            ++l_iIsChecked;
                        }//end of if block
                    }//end of foreach block

                    //check whether all the child node is checked or not
                    if (l_iIsChecked == NullDefault.IntDefault)
                    {//all the child node are not checked
                        p_bFullyCheckStatus = false;
                    }//end of if block
                    else if (l_iIsChecked == p_objBillTypes.Count)
                    {
                        p_bFullyCheckStatus = true;
                    }//end of else if block
                    else
                    {//partially checked status holds true
                        p_bPartialCheckStatus = true;
                    }//end of else block
                }//end of try block
                catch (Exception ex)
                {
                    result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, ex.Message);
                }//end of catch block
            }//end of if block
            else
            {
                result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error,
                    ServerApplication.Strings.LoadLocalString("ManageDirectDebitApplet_GetBillTypeFamilyStatusFailtoLoadCollection"));
            }//end of else block

            return result;
        }//end of method GetBillTypeFamilyStatus


        /// <summary>
        /// This method verifies the checked state of the show option checkboxs and returns accordingly.
        /// </summary>
        /// <param name="p_eShowOption">Contains an enumeration object represents different types of show options.</param>
        /// <returns></returns>
        private Result GetBillTypeShowOption(ref enumSHOW_MODE p_eShowOption)
        {
            //Initialize the result
            Result result = Result.Success;

            //Initialize local variables
            bool l_bShowExpired = false;
            bool l_bShowFuture = false;

            // Each flag stays false unless its control gives a non-empty value. When both boxes
            // are ticked none of the branches below matches, and p_eShowOption keeps the value the
            // caller passed.
            result += GetFormControlValue(m_SHOWEXPIRECheckBox, ref l_bShowExpired);
            if (result.IsSuccess)
            {
                // Read only when the expired box was read without error.
                result += GetFormControlValue(m_SHOWFUTURECheckBox, ref l_bShowFuture);
            }

            //initialize the out variable based on the present value 
            if (l_bShowExpired == false && l_bShowFuture == false)
            {//user wants to see current records
                p_eShowOption = enumSHOW_MODE.Current_Only;
            }//end of if block
            else if (l_bShowExpired == true && l_bShowFuture == false)
            {//user wants to see expired only
                p_eShowOption = enumSHOW_MODE.Expired_Only;
            }//end of else block
            else if (l_bShowExpired == false)
            {//user wants to see future billtype
                if (l_bShowFuture == true)
                {
                    p_eShowOption = enumSHOW_MODE.FUTURE_Only;
                }
            }//end of else block
            return result;
        }//end of method GetBillTypeShowOption


        /// <summary>
        /// This method retrieves the value associated to a valid control name.
        /// </summary>
        /// <param name="p_strControlName">Another reference to a UI control name.</param>
        /// <param name="p_bControlValue">A boolean object which represents the value of the control associated to the above
        /// control name.</param>
        /// <returns></returns>
        private Result GetFormControlValue(string p_strControlName, ref bool p_bControlValue)
        {
            //Initialize the result
            Result result = Result.Success;

            // Reads by decorated name, where the other handlers use GetControlValueContaining.
            object l_oComponentStatus = GetControlValue(GetDecoratedName(p_strControlName));

            if (l_oComponentStatus != null)
            {
                // An empty value leaves p_bControlValue as the caller set it; a missing control is
                // an error.
                if (Converter.CastToString(l_oComponentStatus).Length > 0)
                {
                    p_bControlValue = Converter.StringToBoolean(Converter.CastToString(l_oComponentStatus));
                }//end of if block
            }//end of if block
            else
            {
                result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, 
                    ServerApplication.Strings.LoadLocalString("ManageDirectDebitApplet_GetFormControlValueUnabletogetControl", p_strControlName));
            }//end of else block

            return result;
        }//end of method GetFormControlValue


        /// <summary>
        /// This method creates schema for the DataTable object which holds BillType Direct Debit Setup information.
        /// </summary>
        /// <param name="p_dTableBillTypeDirectDebit"></param>
        /// <returns></returns>
        private Result CreateBillTypeDirectDebitSetupSchema(System.Data.DataTable p_dTableBillTypeDirectDebit)
        {
            //Initialize the result
            Result result = Result.Success;

            try
            {//add columns to the datatable
                // The order of these columns is the positional order of every Rows.Add on this
                // table, in BuildBillTypeDirectDebitSetupTable,
                // SynchronizeBillTypeDirectDebitSetupTable and
                // ManageBillTypeDirectDebitSetupDataTable. Moving or inserting a column shifts
                // every value after it into the wrong column.
                p_dTableBillTypeDirectDebit.Columns.Add(new System.Data.DataColumn(
                    @"gcBillTypeDirectDebitSetupKey", typeof(int)));
                p_dTableBillTypeDirectDebit.Columns.Add(new System.Data.DataColumn(
                    @"gcBillTypeKey", typeof(int)));
                p_dTableBillTypeDirectDebit.Columns.Add(new System.Data.DataColumn(
                    @"gcBillingFamily", typeof(int)));
                p_dTableBillTypeDirectDebit.Columns.Add(new System.Data.DataColumn(
                    @"gcMaxAmount", typeof(System.Decimal)));
                p_dTableBillTypeDirectDebit.Columns.Add(new System.Data.DataColumn(
                    @"gcExtractAmountCriteria", typeof(string)));
                p_dTableBillTypeDirectDebit.Columns.Add(new System.Data.DataColumn(
                    @"gcRefreshExtractAmount", typeof(bool)));
                p_dTableBillTypeDirectDebit.Columns.Add(new System.Data.DataColumn(
                    @"gcCombineAmount", typeof(bool)));
                p_dTableBillTypeDirectDebit.Columns.Add(new System.Data.DataColumn(
                    @"gcCheckedStatus", typeof(bool)));
                p_dTableBillTypeDirectDebit.Columns.Add(new System.Data.DataColumn(
                    @"gcShowOptionMode", typeof(string)));
                p_dTableBillTypeDirectDebit.Columns.Add(new System.Data.DataColumn(
                    @"gcDefault", typeof(bool)));
            }//end of try block
            catch (Exception ex)
            {
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                    ServerApplication.Strings.LoadLocalString("ManageDirectDebitApplet_CreateBillTypeDirectDebitSetupSchemaUnabletoCreateSchema"), ex);
            }//end of catch block

            return result;
        }//end of method CreateBillTypeDirectDebitSetupSchema


        /// <summary>
        /// This method renders the UI every time when user clicks on the billtype tab. This method populates
        /// the table with the database records.
        /// </summary>
        /// <returns></returns>
        private Result BuildBillTypeDirectDebitSetupTable()
        {
            //Initialize the result
            Result result = Result.Success;

            //create a BillTypeDirectDebitSetupCollection
            IBillTypeDirectDebitSetupCollection l_BTDirectDebitCollection =
                (IBillTypeDirectDebitSetupCollection)NewComponent(m_BILLTYPEDIRECTDEBITSETUPSMoniker, CurrentUser);

            if (l_BTDirectDebitCollection != null)
            {//datatable that is used to hold a copy of the BillTypeDirectDebitSetupCollection
                // Rebuilt from the database on every call and put in place of the table in state,
                // so ticks and edits from an earlier visit to the tab are replaced.
                System.Data.DataTable l_dtBillTypeDirectDebitSetup = new System.Data.DataTable();

                //load the collection
                result += l_BTDirectDebitCollection.Load();
                
                //create a schema for the datatable
                if (result.IsSuccess)
                {
                    result += CreateBillTypeDirectDebitSetupSchema(l_dtBillTypeDirectDebitSetup);
                }//end of if block

                //iterate through each BillTypeDirectDebitSetup component transfer the information to the datatable
                if (result.IsSuccess)
                {
                    enumSHOW_MODE l_eDataMode = enumSHOW_MODE.Current_Only;

                    try
                    {
                        foreach (IBillTypeDirectDebitSetup l_btDDSetup in l_BTDirectDebitCollection)
                        {//check the expiredate and effective date to determine the data mode
                            // Expired when the expire date is set and before today. Otherwise
                            // future, when the effective date is after today or not set at all.
                            // Otherwise current. A bill type with no effective date thus counts as
                            // future.
                            if (l_btDDSetup.BillType.ExpireDate < ServerApplication.GetDateToday() &&
                                l_btDDSetup.BillType.ExpireDate != NullDefault.DateTimeDefault)
                            {
                                l_eDataMode = enumSHOW_MODE.Expired_Only;
                            }//end of if block
                            else if (l_btDDSetup.BillType.EffectiveDate > ServerApplication.GetDateToday() ||
                                l_btDDSetup.BillType.EffectiveDate == NullDefault.DateTimeDefault)
                            {
                                l_eDataMode = enumSHOW_MODE.FUTURE_Only;
                            }//end of else block
                            else
                            {
                                l_eDataMode = enumSHOW_MODE.Current_Only;
                            }//end of else block 
                            
                            //insert the new row into the datatable that is used to hold data from the database
                            l_dtBillTypeDirectDebitSetup.Rows.Add(l_btDDSetup.BillTypeDirectDebitSetupKey,
                                l_btDDSetup.BillType.BillTypeKey, (int)l_btDDSetup.BillType.BillingFamily,
                                l_btDDSetup.MaximumAmount, l_btDDSetup.ExtractAmountCriteria,
                                l_btDDSetup.RefreshExtractAmount, l_btDDSetup.CombineAmount,true, l_eDataMode.ToString(), 
                                l_btDDSetup.UseDDSetupDefault);
                        }//end of foreach block

                        //accept any changes
                        l_dtBillTypeDirectDebitSetup.AcceptChanges();

                        //save the datatable in the state
                        SaveStateValue(m_SVBILLTYPEDIRECTDEBITSetup, l_dtBillTypeDirectDebitSetup);
                    }//end of try block
                    catch (Exception ex)
                    {
                        result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, ex.Message);
                    }//end of catch block
                }//end of if block
            }//end of if block
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                    ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_BuildBillTypeDirectDebitSetupTableUnabletoCreateCollection"));
            }//end of else block

            return result;
        }//end of method BuildBillTypeDirectDebitSetupTable


        /// <summary>
        /// This method synchronizes the datatable with the treestate object
        /// </summary>
        /// <param name="p_trBillTypeTree">A reference to the TreeSelectionState object.</param>
        /// <param name="p_eShowOption">Contains an enumeration object represents different types of show options.</param>
        /// <returns></returns>
        private Result SynchronizeBillTypeDirectDebitSetupTable(TreeSelectionState p_trBillTypeTree, enumSHOW_MODE p_eShowOption)
        {
            //Initialize the result
            Result result = Result.Success;

            //retrieve datatable
            System.Data.DataTable l_btDDTable = GetStateValue(m_SVBILLTYPEDIRECTDEBITSetup) as System.Data.DataTable;

            // The table must be in state; a missing one makes the first loop throw, which is
            // reported as FAILEDOperation.
            try
            {//synchronize checked state which represents 'uncheck' node
                enumSHOW_MODE l_eTempShowOption;
                string l_sBillTypeKey, l_sBillingFamily;

                foreach (System.Data.DataRow l_dr in l_btDDTable.Rows)
                {//converte the datarow's datatype
                    // The stored mode name is parsed back; a name outside enumSHOW_MODE throws and
                    // is reported through the catch.
                    l_eTempShowOption = (enumSHOW_MODE)System.Enum.Parse(typeof(enumSHOW_MODE),
                        Converter.CastToString(l_dr["gcShowOptionMode"]));
                    // Key and family as text build the same "family,key" id that
                    // RenderChildrenForBillingFamily gives the node.
                    l_sBillTypeKey = Converter.CastToString(l_dr["gcBillTypeKey"]);
                    l_sBillingFamily = Converter.CastToString(l_dr["gcBillingFamily"]);

                    // Only rows of the mode now shown are touched, since the tree holds nodes of
                    // that mode alone. Such a row is ticked unless its node id, "family,key" such
                    // as "2,15", is in UncheckedNodeIds.
                    if (!p_trBillTypeTree.UncheckedNodeIds.Contains(l_sBillingFamily + ","+l_sBillTypeKey) && 
                        p_eShowOption == l_eTempShowOption)
                    {
                        l_dr["gcCheckedStatus"] = true;
                    }//end of if block

                    if (p_trBillTypeTree.UncheckedNodeIds.Contains(l_sBillingFamily + "," + l_sBillTypeKey) && 
                        p_eShowOption == l_eTempShowOption)
                    {
                        l_dr["gcCheckedStatus"] = false;
                    }//end of if block
                }//end of foreach block

                //synchronize checked state which represents 'check' node
                int l_iBillTypeKey, l_iBillingFamilyId; string l_sCriteria;
                System.Data.DataRow[] l_sOutput;

                IDirectDebitSetup l_ddSetup;

                // A checked node id with no row gets one. Key 1 marks it as not yet stored, its
                // rules come from the direct debit setup, and gcDefault is true, so the save adds
                // it on the default.
                foreach (string l_sCheckedNodeId in p_trBillTypeTree.CheckedNodeIds)
                {//convert the checked node in to billtypekey and billingfamilyid
                    l_iBillTypeKey = NullDefault.IntDefault;
                    l_iBillingFamilyId = NullDefault.IntDefault;
                    // A family node id has no key part, so the key keeps the value set just above.
                    result += GetBillTypeKeyAndBillingFamilyId(l_sCheckedNodeId, ref l_iBillTypeKey, ref l_iBillingFamilyId);

                    //check whether or not the datatable contains this type of record;
                    l_sCriteria = "gcBillTypeKey = " + l_iBillTypeKey;
                    // Matched by bill type key only, not by family.
                    l_sOutput = l_btDDTable.Select(l_sCriteria);

                    if (l_sOutput.Length == NullDefault.IntDefault)
                    {//if not found, add the new data into the datatable.
                        if (l_iBillTypeKey > 1)
                        {//retrieve the DirectDebitSetup component
                            l_ddSetup = (IDirectDebitSetup)CompList.GetByID(m_DIRECTDEBITSETUP);

                            if (l_ddSetup != null)
                            {
                                // Values follow the schema order: key 1 (not stored), bill type,
                                // family, the setup's maximum, criteria, refresh and combine,
                                // ticked, current mode name, and true for gcDefault.
                                l_btDDTable.Rows.Add(1, l_iBillTypeKey, l_iBillingFamilyId, l_ddSetup.MaximumAmount,
                                    l_ddSetup.ExtractAmountCriteria, l_ddSetup.RefreshExtractAmount, l_ddSetup.CombineAmount,
                                    true, p_eShowOption.ToString(), true);
                            }//end of if block
                        }//end of if block
                    }//end of if block
                }//end of foreach block

                //Accept any changes
                l_btDDTable.AcceptChanges();

                //finally save the datatable back to the server
                SaveStateValue(m_SVBILLTYPEDIRECTDEBITSetup, l_btDDTable);
            }//end of try block
            catch(Exception ex)
            {
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, ex.Message);
            }//end of catch block

            return result;
        }//end of method SynchronizeBillTypeDirectDebitSetupTable


        /// <summary>
        /// This method saves DirectDebit Bill type setup to the database.
        /// </summary>
        /// <returns></returns>
        private Result SaveBillTypeDirectDebitSetup()
        {
            //Initialize the result.
            Result result = Result.Success;

            //find the tree control using its reference.
            TreeSelectionState l_tsSelectionState = GetControlValueContaining(m_BILLTYPETree) as TreeSelectionState;
            // Without tree state nothing is saved and the result stays a success.
            if (l_tsSelectionState != null)
            {//find the n bill type setup
                enumSHOW_MODE l_eShowOption = enumSHOW_MODE.Current_Only;
                // Both boxes ticked leaves the mode at Current_Only, the value set just above.
                result += GetBillTypeShowOption(ref l_eShowOption);

                //synchronize only expired record is not selected otherwise there is no point in synchronizing datatable 
                //to the tree state object
                if (l_eShowOption != enumSHOW_MODE.Expired_Only)
                {
                    // In the expired view the nodes have no check boxes, so the tree state holds
                    // nothing to bring into the table and the sync is skipped.
                    result += SynchronizeBillTypeDirectDebitSetupTable(l_tsSelectionState, l_eShowOption);
                }//end of if block

                if (result.IsSuccess)
                {//retrieve the datatable which holds data from the db.
                    System.Data.DataTable l_dtBillTypeDirectDebitSetup = GetStateValue(m_SVBILLTYPEDIRECTDEBITSetup)
                        as System.Data.DataTable;

                    if (result.IsSuccess)
                    {//finally pass the datatable to appropriate BillTypeDirectDebitSetupCollection component to process
                        //all the rest
                        IBillTypeDirectDebitSetupCollection l_btDDCollection = (IBillTypeDirectDebitSetupCollection)NewComponent(
                            m_BILLTYPEDIRECTDEBITSETUPSMoniker, CurrentUser);

                        if (l_btDDCollection != null)
                        {
                            // Ticked rows with key 1 are inserted, ticked stored rows off the
                            // default are updated, and unticked stored rows are deleted.
                            result += l_btDDCollection.ManageBillTypeDirectDebitSetup(l_dtBillTypeDirectDebitSetup);
                        }//end of if block
                        else
                        {
                            result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_SaveBillTypeDirectDebitSetupUnabletoCreateObj"));
                        }//end of else block
                    }//end of if block
                }//end of if block
            }//end of if block
            return result;
        }//end of method SaveBillTypeDirectDebitSetup


        /// <summary>
        /// This method retrieves BillTypeKey and the Billing Family using the treenode.
        /// </summary>
        /// <param name="p_tsBillTypeTreeState">A reference to the BillTypeTree State Object.</param>
        /// <param name="p_iBillTypeKey"></param>
        /// <param name="p_iBillingFamily"></param>
        /// <returns></returns>
        private Result GetSelectedNodeId(TreeSelectionState p_tsBillTypeTreeState, ref int p_iBillTypeKey, ref int p_iBillingFamily)
        {
            Result result = Result.Success;

            //retrieve the value to the selected node
            if (p_tsBillTypeTreeState == null)
            {
                // A null state is read from the tree control; callers pass null to get the current
                // one.
                p_tsBillTypeTreeState = GetControlValueContaining(m_BILLTYPETree) as TreeSelectionState;
            }//end of if block

            if (p_tsBillTypeTreeState != null)
            {//Retrieve BillTypeKey And BillingFamily from the Action Node Id
                result += GetBillTypeKeyAndBillingFamilyId(p_tsBillTypeTreeState.ActionNodeId, ref p_iBillTypeKey, ref p_iBillingFamily);
            }//end of if block
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
                    ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_GetSelectedNodeldNullTreeStateObj"));
            }//end of else block

            return result;
        }//end of method GetSelectedNodeId


        /// <summary>
        /// This method retrieves BillTypeKey and BillingFamily from a delimited string.
        /// </summary>
        /// <param name="p_sCheckedNodeId"></param>
        /// <param name="p_iBillTypeKey"></param>
        /// <param name="p_iBillingFamily"></param>
        /// <returns></returns>
        private Result GetBillTypeKeyAndBillingFamilyId(string p_sCheckedNodeId, ref int p_iBillTypeKey, ref int p_iBillingFamily)
        {
            Result result = Result.Success;

            //Split the string based on comma delimiter.
            string[] l_sResult = p_sCheckedNodeId.Split(',');
            // Split always gives at least one part, so the family is always read. "2,15" gives
            // family 2 and key 15, while a family node id such as "2" leaves the key as the caller
            // set it. A null id throws.
            if (l_sResult.Length > 0)
            {
                p_iBillingFamily = Converter.CastToInt(l_sResult[0]);
                if (l_sResult.Length > 1)
                {
                    p_iBillTypeKey = Converter.CastToInt(l_sResult[1]);
                }//end of if block
            }

            return result;
        }//end of method GetBillTypeKeyAndBillingFamilyId


        /// <summary>
        /// This method determines the type of ExtractAmountCriteria, and sets 
        /// up a valid appropriate value.
        /// </summary>
        /// <param name="p_objDirectDebitSetup">A reference to the DirectDebit setup component object</param>
        /// <returns></returns>
        private Result SetExtractAmountCriteria(IDirectDebitSetup p_objDirectDebitSetup)
        {
            //Initialize the result
            Result result = Result.Success;

            bool l_bBillDueAmount = false;
            bool l_bPrincipleAmount = false;

            object l_oBillDueAmountStatus = GetControlValueContaining(m_BILLDUEAMOUNTRadioButton);
            object l_oPrincipleAmountStatus = GetControlValueContaining(m_PRINCIPALDUEAMOUNTRadioButton);

            if (l_oBillDueAmountStatus != null)
            {//type cast to boolean value
                // Radio values must be bool when present; the cast throws otherwise.
                l_bBillDueAmount = (bool)l_oBillDueAmountStatus;
            }//end of if block

            if (l_oPrincipleAmountStatus != null)
            {//type cast to boolean value
                l_bPrincipleAmount = (bool)l_oPrincipleAmountStatus;
            }//end of if block

            // Bill due ticked alone gives "BillDue". Otherwise "Principal" is set when the
            // principal button gives a value or the criteria is anything but "BillDue". With
            // neither button readable, a stored "BillDue" is kept. For example, principal ticked
            // gives "Principal"; no buttons on the page with "BillDue" stored leaves it unchanged.
            if (l_bBillDueAmount && !l_bPrincipleAmount)
            {
                p_objDirectDebitSetup.ExtractAmountCriteria = "BillDue";
            }//end of if block
            else if (l_oPrincipleAmountStatus != null || p_objDirectDebitSetup.ExtractAmountCriteria != "BillDue")
            {
                p_objDirectDebitSetup.ExtractAmountCriteria = "Principal";
            }//end of else block

            return result;
        }//end of method SetExtractAmountCriteria


        /// <summary>
        /// This method manages the datatable which holds BillTypeDirectDebitSetup information.
        /// </summary>
        /// <param name="p_objBillTypeDirectDebitSetup">A reference to the BillTypeDirectDebitSetup Object which holds values.</param>
        /// <param name="p_bNodeCheckedStatus">Holds a boolean value represents checked state of the node.</param>
        /// <param name="p_eShowOption">Determines whether the record is current, expired or future</param>
        /// <returns></returns>
        private Result ManageBillTypeDirectDebitSetupDataTable(IBillTypeDirectDebitSetup p_objBillTypeDirectDebitSetup,
            bool p_bNodeCheckedStatus, enumSHOW_MODE p_eShowOption)
        {
            //Initialize the result
            Result result = Result.Success;

            //retrieve the datatable which stipulates bill type information
            System.Data.DataTable l_dtBillTypeDirectDebitSetup = GetStateValue(m_SVBILLTYPEDIRECTDEBITSetup) as System.Data.DataTable;
            try
            {
                bool l_bIsRecordFound = NullDefault.BoolDefault;
                // Rows are matched by bill type key alone; every matching row takes the new values
                // and the node's tick.
                int l_iBillTypeKey = p_objBillTypeDirectDebitSetup.BillType.BillTypeKey;

                foreach (System.Data.DataRow l_dr in l_dtBillTypeDirectDebitSetup.Rows)
                {//check whether the record is already in the datatable
                    //BillTypeKey mustn't be system default
                    if (l_iBillTypeKey == Converter.CastToInt(l_dr["gcBillTypeKey"]))
                    {//set the record found status to true.
                        l_bIsRecordFound = true;

                        // BeginEdit and EndEdit group the writes into one edit of the row.
                        l_dr.BeginEdit();
                        //update the existing record
                        l_dr["gcBillTypeDirectDebitSetupKey"] = p_objBillTypeDirectDebitSetup.BillTypeDirectDebitSetupKey;
                        l_dr["gcBillingFamily"] = p_objBillTypeDirectDebitSetup.BillType.BillingFamily;
                        l_dr["gcMaxAmount"] = p_objBillTypeDirectDebitSetup.MaximumAmount;
                        l_dr["gcExtractAmountCriteria"] = p_objBillTypeDirectDebitSetup.ExtractAmountCriteria;
                        l_dr["gcRefreshExtractAmount"] = p_objBillTypeDirectDebitSetup.RefreshExtractAmount;
                        l_dr["gcCombineAmount"] = p_objBillTypeDirectDebitSetup.CombineAmount;
                        l_dr["gcCheckedStatus"] = p_bNodeCheckedStatus;
                        l_dr["gcDefault"] = p_objBillTypeDirectDebitSetup.UseDDSetupDefault;
                        l_dr.EndEdit();
                    }//end of if block
                }//end of foreach block

                if (!l_bIsRecordFound)
                {//if the record is not found, it means user wants to change default setting for the
                    //billtype. Create new record for the datatable
                    if (l_iBillTypeKey > 1)
                    {
                        l_dtBillTypeDirectDebitSetup.Rows.Add(p_objBillTypeDirectDebitSetup.BillTypeDirectDebitSetupKey,
                            p_objBillTypeDirectDebitSetup.BillType.BillTypeKey, p_objBillTypeDirectDebitSetup.BillType.BillingFamily,
                            p_objBillTypeDirectDebitSetup.MaximumAmount, p_objBillTypeDirectDebitSetup.ExtractAmountCriteria,
                            p_objBillTypeDirectDebitSetup.RefreshExtractAmount, p_objBillTypeDirectDebitSetup.CombineAmount,
                            p_bNodeCheckedStatus, p_eShowOption.ToString(), p_objBillTypeDirectDebitSetup.UseDDSetupDefault);
                    }//end of if block
                }//end of if block
            
                //Accept any changes
                l_dtBillTypeDirectDebitSetup.AcceptChanges();

                //finally save it to the state var
                SaveStateValue(m_SVBILLTYPEDIRECTDEBITSetup, l_dtBillTypeDirectDebitSetup);
            }//end of try block
            catch (Exception ex)
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, ex.Message);
            }//end of catch block
            return result;
        }//end of method ManageBillTypeDirectDebitSetupDataTable


        /// <summary>
        /// This method renders the bill type child nodes of a billing family.
        /// </summary>
        /// <param name="p_objBillTypes">A loaded BillTypeCollection component.</param>
        /// <param name="p_sImageUrl">A reference to the image which is to be displayed.</param>
        /// <param name="p_eShowOption">Determines whether the record is current, expired or future</param>
        /// <returns></returns>
        private Result RenderChildrenForBillingFamily(IBillTypeCollection p_objBillTypes, string p_sImageUrl, 
            enumSHOW_MODE p_eShowOption)
        {
            //Initialize the result
            Result result = Result.Success;

            //retrieve the datatable which holds data from the db.
            System.Data.DataTable l_dtBillTypeDirectDebitSetup = GetStateValue(m_SVBILLTYPEDIRECTDEBITSetup) as System.Data.DataTable;

            //Initialize billingfamily Value
            int l_iBillingFamily = NullDefault.IntDefault;

            try
            {
                foreach (IBillType l_bt in p_objBillTypes)
                {//retrieve the billingfamily value
                    // The family comes from each bill type, so the parent id matches the family
                    // node that RenderBillTypeFamilyNode added.
                    l_iBillingFamily = Converter.CastToInt(l_bt.BillingFamily);
                    
                    //check whether the billtype record is found in the datatable.
                    string l_sCriteria = "gcBillTypeKey = " + l_bt.BillTypeKey;
                    // A bill type with no row is shown unticked with its plain name.
                    System.Data.DataRow[] l_dtOutput = l_dtBillTypeDirectDebitSetup.Select(l_sCriteria);

                    //default values
                    bool l_bIsChecked = false;
                    // The maximum is added to the label only when a row exists, so this starting
                    // text is never shown.
                    string l_sMaxAmount = "0.00";
                    string l_sACHCriteria = NullDefault.StringDefault;
                    bool l_bRefreshAmount = NullDefault.BoolDefault;
                    bool l_bCombineAmount = NullDefault.BoolDefault;
                    bool l_bFoundRecord = NullDefault.BoolDefault;
                    bool l_bDefault = NullDefault.BoolDefault;

                    if (l_dtOutput.Length > NullDefault.IntDefault)
                    {//retrieve and assign the values to the variables
                        l_bFoundRecord = true;

                        // Rounded to two places for the label, e.g. 125.456 gives "125.46".
                        l_sMaxAmount = Converter.CastToString(System.Math.Round(
                            (decimal)l_dtOutput[0]["gcMaxAmount"], 2));
                        l_sACHCriteria = Converter.CastToString(l_dtOutput[0]["gcExtractAmountCriteria"]);
                        // The casts need cells that hold values; every Rows.Add on this table
                        // fills all ten columns.
                        l_bRefreshAmount = (bool)l_dtOutput[0]["gcRefreshExtractAmount"];
                        l_bCombineAmount = (bool)l_dtOutput[0]["gcCombineAmount"];
                        l_bIsChecked = (bool)l_dtOutput[0]["gcCheckedStatus"];
                        l_bDefault = (bool) l_dtOutput[0]["gcDefault"];
                    }//end of if block

                    string l_sBillType = l_bt.BillType;
                    // A bill type on the default shows its plain name. One with its own rules has
                    // the maximum, the criteria and the refresh and combine marks added through
                    // localized strings.
                    if (!l_bDefault)
                    {
                        if (l_bFoundRecord)
                        {//construct a node display string
                            l_sBillType += ServerApplication.Strings.LoadLocalString("MaxAmount", this, l_sMaxAmount);
                        }//end of if block

                        if (l_sACHCriteria != NullDefault.StringDefault)
                        {
                            l_sBillType += ServerApplication.Strings.LoadLocalString("ACHAmount", this, l_sACHCriteria);
                        }//end of if block

                        if (l_bRefreshAmount)
                        {
                            l_sBillType += ServerApplication.Strings.LoadLocalString("Refresh", this);
                        }//end of if block

                        if (l_bCombineAmount)
                        {
                            l_sBillType += ServerApplication.Strings.LoadLocalString("CombineAmount", this);
                        }//end of if block
                    }//end of if block

                    //Finally add a tree node
                    result += AddBillTypeNode(Converter.CastToString(l_iBillingFamily)+","+
                        Converter.CastToString(l_bt.BillTypeKey), l_sBillType, Converter.CastToString(l_iBillingFamily),
                        NullDefault.StringDefault, p_sImageUrl, NullDefault.IntDefault, l_bIsChecked, false, p_eShowOption);

                    // Stops at the first node that fails; later bill types of the family get no
                    // node.
                    if (!result.IsSuccess)
                    {
                        break;
                    }//end of if block
                }//end of foreach
            }//end of try block
            catch (Exception ex)
            {
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, ex.Message);
            }//end of catch block
            return result;
        }//end of method RenderChildrenForBillingFamily


        /// <summary>
        /// This method reloads the collection and renders the grand children for the tree node is has been updated.
        /// </summary>
        /// <param name="p_eBillingFamily">An BillingFamily enumeration used to represent a family.</param>
        /// <param name="p_eShowOption">Determines whether the record is current, expired or future</param>
        /// <returns></returns>
        private Result ReRenderChildrenForBillingFamily(BillingFamily p_eBillingFamily, enumSHOW_MODE p_eShowOption)
        {
            Result result = Result.Success;

            //create a BillTypeCollection component
            IBillTypeCollection l_objBillTypes = (IBillTypeCollection)NewComponent(m_BILLTYPESMoniker, CurrentUser);

            if (l_objBillTypes != null)
            {//load the collection
                // Loads only the given family in the given mode, the same set
                // RenderBillTypeFamilyNode shows under that family.
                result += l_objBillTypes.LoadBillTypes(NullDefault.StringDefault, p_eBillingFamily, (int)p_eShowOption);
                if (result.IsSuccess)
                {//initialize image
                    string l_sImageUrl = NullDefault.StringDefault;

                    // Every known family uses the image "none"; any other family passes an empty
                    // image.
                    if (p_eBillingFamily == BillingFamily.bfCDR)
                    {
                        l_sImageUrl = "none";
                    }//end of if block
                    else if (p_eBillingFamily == BillingFamily.bfUtilityBilling)
                    {
                        l_sImageUrl = "none";
                    }//end of else if block
                    else if (p_eBillingFamily == BillingFamily.bfTax)
                    {
                        l_sImageUrl = "none";
                    }//end of else if block
                    else if (p_eBillingFamily == BillingFamily.bfSundry)
                    {
                        l_sImageUrl = "none";
                    }//end of else if block

                    result += RenderChildrenForBillingFamily(l_objBillTypes, l_sImageUrl, p_eShowOption); 
                }//end of if block
                else
                {
                    result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error,
                        ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_ReRenderChildrenForBillingFamilyFailtoLoadCollection"));
                }//end of else block
            }//end of if block
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                    ServerApplication.Strings.LoadLocalString(@"ManageDirectDebitApplet_ReRenderChildrenForBillingFamilyUnabletoCreateCollection"));
            }//end of else block

            return result;
        }//end of method ReRenderChildrenForBillingFamily
        #endregion

        /// <summary>
        /// These codes are used with this applet as the result source.
        /// </summary>
        public struct ResultCodesApplet
        {
            public const long NULLComponent = 0;    // Unable to create a component
            public const long FAILEDLoad = 1;    // Unable to load component
            public const long NOTFOUNDControl = 2;    // When searching a control, the control not found
            public const long FAILEDAdd = 3;    // While adding a record, failed to add
            public const long FAILEDOperation = 4;    // While performing operation an error occurred
            public const long NODATAFound = 5;    // No data is found in the database.
        }//end of struct ResultCodesApplet

        /// <summary>
        /// An enum object represents three possible scenarios when user wants to see the data.
        /// </summary>
        private enum enumSHOW_MODE
        {
            /// <summary>
            /// The integer goes to LoadBillTypes, and the name is stored as text in
            /// gcShowOptionMode and parsed back. Neither the numbers nor the names can change
            /// without breaking both, including tables already in state.
            /// </summary>
            FUTURE_Only = 1,
            Expired_Only,
            Current_Only
        }//end of enum enumSHOW_MODE
    }//end of class ManageDirectDebitApplet
}//end of namespace Welririx.Billing
