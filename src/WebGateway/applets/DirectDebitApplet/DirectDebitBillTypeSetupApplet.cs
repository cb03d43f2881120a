/*
 * Edits one bill type's override of the direct debit amount rules in a modal window.
 * SetDefaultValues stores two components in CompList, one for the bill type rule and one for the
 * global direct debit setup, and every later method fetches them back by those IDs. InitView fills
 * the bill type component and opens the details page; InitialLoad loads the global setup and
 * renders the bill type rule, choosing which user control fills the uccBillTypeControls slot.
 * OnClickLinkOverride and ClearRule switch that slot, and OnSaveBillTypeDirectDebitSetup stores
 * the rule and closes the window. Errors are reported by adding Result values together.
 */
namespace Welririx.Billing
{
    #region Using Directives

    using System;
    using System.Web.UI;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;

    #endregion

    public class DirectDebitBillTypeSetupApplet : ChildVisualApplet
    {
        #region Declarations

        /// <summary>
        /// CompList ID of the bill type rule component; InitView also passes it to LoadLocalString
        /// to build the modal window title.
        /// </summary>
        private const string m_BILLTYPEDIRECTDEBITSETUP = "BillTypeDirectDebitSetup";

        /// <summary>
        /// CompList ID of the global direct debit setup component, which the save and ClearRule
        /// compare against or copy from.
        /// </summary>
        private const string m_DIRECTDEBITSETUP = "DirectDebitSetup";

        /// <summary>
        /// Moniker given to NewComponent in SetDefaultValues to create the bill type rule
        /// component.
        /// </summary>
        private const string m_BILLTYPEDIRECTDEBITSETUPMoniker = "Welririx.Billing.BillTypeDirectDebitSetup";

        /// <summary>
        /// Moniker of the collection InitView loads to find a rule already stored for the bill
        /// type.
        /// </summary>
        private const string m_BILLTYPEDIRECTDEBITSETUPSMoniker = "Welririx.Billing.BillTypeDirectDebitSetupCollection";

        private const string m_BILLTYPEMoniker = "Welririx.Billing.BillType";

        /// <summary>
        /// Height and width that InitView passes to OpenModalWindow for the details page.
        /// </summary>
        private const int m_HEIGHT = 270;

        private const int m_WIDTH = 700;

        #endregion

        #region Nested Types

        /// <summary>
        /// Provides possible result values.
        /// </summary>
        public struct ResultCodesApplet
        {
            #region Declarations

            /// <summary>
            /// Reported when a component is missing from CompList or cannot be created, and also by
            /// RenderDirectDebitSetup when the global setup record is not found.
            /// </summary>
            public const long NULLComponent = 0;

            /// <summary>
            /// unable to load
            /// </summary>
            public const long FAILEDLoad = 1;

            #endregion
        }

        #endregion

        protected override string PageUrl
        {
            get
            {
                //assuming content page lives in same folder as the applet...
                return PagePath + "/DirectDebitBillTypeSetupDetails.aspx";
            }
        }

        #region Methods

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }
        #region SetDefaultValues

        /// <summary>
        /// Creates the Bill Type Direct Debit Setup and Direct Debit Setup components for the work area.
        /// </summary>
        /// <returns>A <c>Result</c> with the results of the action.</returns>
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;

            // Components are created only when the base defaults succeed. If NewComponent returns
            // null or an object without the expected interface, the entry is left out of CompList
            // with no error here; InitView, the render methods and the save then report
            // NULLComponent when they look it up.
            result += base.SetDefaultValues();
            if (result.IsSuccess)
            {
                // Create the component for direct debit billtype setup
                IBillTypeDirectDebitSetup objBillTypeDirectDebitSetup =
                    NewComponent(m_BILLTYPEDIRECTDEBITSETUPMoniker, this.CurrentUser) as IBillTypeDirectDebitSetup;
                if (objBillTypeDirectDebitSetup != null)
                {
                    // Add to the list of components.
                    this.CompList.Add(objBillTypeDirectDebitSetup,
                        m_BILLTYPEDIRECTDEBITSETUP);
                }

                // Create the component for direct debit setup
                IDirectDebitSetup objDirectDebitSetup =
                    NewComponent("Welririx.Billing.DirectDebitSetup", this.CurrentUser) as IDirectDebitSetup;
                if (objDirectDebitSetup != null)
                {
                    // Add to the list of components.
                    this.CompList.Add(objDirectDebitSetup, m_DIRECTDEBITSETUP);
                }
            }
            return result;
        }

        #endregion SetDefaultValues

        #region InitialLoad

        /// <summary>
        /// Loads Bill Type Direct Debit Setup and Direct Debit Setup values. 
        /// </summary>
        /// <returns>A <c>Result</c> with the results of the action.</returns>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            // Both renders run even if the first one fails, because their results are summed; the
            // base load runs only when both succeeded.
            result += RenderDirectDebitSetup();
            result += RenderBillTypeDirectDebitSetup();
            if (result.IsSuccess)
            {
                result += base.InitialLoad();
            }
            return result;
        }

        #endregion InitialLoad

        /// <summary>
        /// Prepares the bill type rule for editing and opens the details page. A null
        /// p_objBillTypeDirectDebitSetup makes this return Success without doing anything.
        /// </summary>
        public Result InitView(IBillTypeDirectDebitSetup p_objBillTypeDirectDebitSetup, IDirectDebitSetup p_DirectDebitSetup)
        {
            Result result = Result.Success;
            if (p_objBillTypeDirectDebitSetup != null)
            {
                IBillTypeDirectDebitSetup objBillTypeDirectDebitSetup =
                    this.CompList.GetByID(m_BILLTYPEDIRECTDEBITSETUP)
                    as IBillTypeDirectDebitSetup;

                IBillTypeDirectDebitSetupCollection objBillTypeDirectDebitSetupCollection =
                    NewComponent(m_BILLTYPEDIRECTDEBITSETUPSMoniker, this.CurrentUser)
                    as IBillTypeDirectDebitSetupCollection;

                if (objBillTypeDirectDebitSetup != null)
                {
                    // Filter selecting stored rules whose BillType column equals the key of the
                    // bill type passed in.
                    DBOperativeCollection PriKeyColl = new DBOperativeCollection();
                    PriKeyColl.Add(new IDOperativeByCommonID("Billing",
                                                             "BillTypeDirectDebitSetup.BillType",
                                                             ComparisonOperator.Equal,
                                                             p_objBillTypeDirectDebitSetup.BillType.BillTypeKey));

                    result += objBillTypeDirectDebitSetupCollection.Load(PriKeyColl);
                    // Exactly one stored row means a saved rule exists, so it is copied into the
                    // working component; zero rows or several fall back to the caller's object.
                    // For example, Count 0 copies p_objBillTypeDirectDebitSetup, while Count 1
                    // copies row 0.
                    if (objBillTypeDirectDebitSetupCollection.Count == 1)
                    {
                        IBillTypeDirectDebitSetup objBillTypeDDSetup =
                            objBillTypeDirectDebitSetupCollection[0] as IBillTypeDirectDebitSetup;
                        result += objBillTypeDirectDebitSetup.CopyFrom(objBillTypeDDSetup);
                    }
                    else
                    {
                        result += objBillTypeDirectDebitSetup.CopyFrom(p_objBillTypeDirectDebitSetup);
                    }
                    // The window opens whatever Load returned, and a load failure only shows in
                    // result. The title is the localized text followed by the bill type name in
                    // brackets, so bill type "Water" adds "( Water )".
                    result += OpenModalWindow(PageUrl, m_WIDTH, m_HEIGHT,
                        ServerApplication.Strings.LoadLocalString(m_BILLTYPEDIRECTDEBITSETUP, this) +
                        "( " + objBillTypeDirectDebitSetup.BillType.BillType + " )");
                }
                else
                {
                    result += new Result(
                        this,
                        ResultCodesApplet.NULLComponent,
                        ResultSeverity.Error,
                        ServerApplication.Strings.LoadLocalString(
                        "InitViewNullComponent", this));
                }
            }
            return result;
        }

        /// <summary>
        /// Decides whether the edited rule matches the global defaults, stores it and closes the
        /// modal window with the component. Both CompList entries must exist; otherwise a
        /// NULLComponent error is returned and nothing is stored.
        /// </summary>
        public Result OnSaveBillTypeDirectDebitSetup()
        {
            Result result = Result.Success;

            IBillTypeDirectDebitSetup objBillTypeDirectDebitSetup =
                this.CompList.GetByID(m_BILLTYPEDIRECTDEBITSETUP)
                as IBillTypeDirectDebitSetup;
            if (objBillTypeDirectDebitSetup != null)
            {
                IDirectDebitSetup objDirectDebitSetup =
                this.CompList.GetByID(m_DIRECTDEBITSETUP)
                as IDirectDebitSetup;
                if (objDirectDebitSetup != null)
                {

                    // All four amount fields must equal the global setup for the rule to count as
                    // using the defaults. For example, equal combine, criteria and refresh flags
                    // but a maximum of 500 against 1000 sets UseDDSetupDefault to false.
                    if ((objDirectDebitSetup.CombineAmount == objBillTypeDirectDebitSetup.CombineAmount) &&
                        (objDirectDebitSetup.ExtractAmountCriteria == objBillTypeDirectDebitSetup.ExtractAmountCriteria) &&
                        (objDirectDebitSetup.MaximumAmount == objBillTypeDirectDebitSetup.MaximumAmount) &&
                        (objDirectDebitSetup.RefreshExtractAmount == objBillTypeDirectDebitSetup.RefreshExtractAmount))
                    {
                        objBillTypeDirectDebitSetup.UseDDSetupDefault = true;
                    }
                    else
                    {
                        objBillTypeDirectDebitSetup.UseDDSetupDefault = false;
                    }

                    // Keys of 1 or less are treated as not yet stored, the same test
                    // RenderBillTypeDirectDebitSetup uses; key 0 goes to Add, key 7 to Update.
                    if (objBillTypeDirectDebitSetup.BillTypeDirectDebitSetupKey > 1)
                    {
                        result += objBillTypeDirectDebitSetup.Update();
                    }
                    else
                    {
                        result += objBillTypeDirectDebitSetup.Add();
                    }

                    // Called whatever Update or Add returned, so the window closes and the failure
                    // travels back only in result.
                    result += this.CloseModalView(true, objBillTypeDirectDebitSetup);
                }
                else
                {
                    // Both missing-component branches report the same localized message key.
                    result += new Result(
                        this,
                        ResultCodesApplet.NULLComponent,
                        ResultSeverity.Error,
                        ServerApplication.Strings.LoadLocalString(
                        "OnSaveBillTypeDirectDebitSetupNullComponent", this));
                }
            }
            else
            {
                result += new Result(
                    this,
                    ResultCodesApplet.NULLComponent,
                    ResultSeverity.Error,
                    ServerApplication.Strings.LoadLocalString(
                    "OnSaveBillTypeDirectDebitSetupNullComponent", this));
            }

            return result;
        }

        /// <summary>
        /// Resets the bill type rule to the global amount defaults and hides the editing controls.
        /// Nothing is stored here; when OnSaveBillTypeDirectDebitSetup runs next it finds the four
        /// fields equal and keeps UseDDSetupDefault true.
        /// </summary>
        public Result ClearRule()
        {
            Result result = Result.Success;

            IBillTypeDirectDebitSetup objBillTypeDirectDebitSetup =
                    this.CompList.GetByID(m_BILLTYPEDIRECTDEBITSETUP)
                    as IBillTypeDirectDebitSetup;

            IDirectDebitSetup objDirectDebitSetup =
                    this.CompList.GetByID(m_DIRECTDEBITSETUP)
                    as IDirectDebitSetup;

            // If either component is missing the values stay as they are and no error is added,
            // yet the label and view below still change.
            if (objDirectDebitSetup != null && objBillTypeDirectDebitSetup != null)
            {
                objBillTypeDirectDebitSetup.RefreshExtractAmount = objDirectDebitSetup.RefreshExtractAmount;
                objBillTypeDirectDebitSetup.CombineAmount = objDirectDebitSetup.CombineAmount;
                objBillTypeDirectDebitSetup.ExtractAmountCriteria = objDirectDebitSetup.ExtractAmountCriteria;
                objBillTypeDirectDebitSetup.MaximumAmount = objDirectDebitSetup.MaximumAmount;
                objBillTypeDirectDebitSetup.UseDDSetupDefault = true;
            }

            // Puts back the link text that OnClickLinkOverride blanks, so the user can switch back
            // to overriding.
            result += base.SetControlValueContaining("lblOverrideLink",
                "Override Default Bill Type Amount Details");

            // BlankOverride has no controls, so the amount fields leave the form.
            result += this.SwapView("uccBillTypeControls",
                PagePath + "/BlankOverride.ascx");

            return result;
        }

        #region RenderDirectDebitSetup

        /// <summary>
        /// Loads the global direct debit setup into its CompList component, using the key of the
        /// first stored setup row.
        /// </summary>
        private Result RenderDirectDebitSetup()
        {
            Result result = Result.Success;
            int DirectDebitSetupKey = NullDefault.IntDefault;

            result += GetDirectDebitSetupKey(out DirectDebitSetupKey);
            // A key of 1 or less skips loading and adds no error; GetDirectDebitSetupKey leaves
            // NullDefault.IntDefault in the key when it finds no row.
            if (result.IsSuccess && DirectDebitSetupKey > 1)
            {
                IDirectDebitSetup objDirectDebitSetup =
                    this.CompList.GetByID(m_DIRECTDEBITSETUP) as IDirectDebitSetup;
                if (objDirectDebitSetup != null)
                {
                    objDirectDebitSetup.DirectDebitSetupKey = DirectDebitSetupKey;
                    result += objDirectDebitSetup.LoadByKey();
                    if (result.IsSuccess)
                    {
                        // LoadByKey can succeed yet find nothing, and that case becomes an error
                        // here.
                        if (result.IsNoDataFound)
                        {
                            result += new Result(
                                this,
                                ResultCodesApplet.NULLComponent,
                                ResultSeverity.Error,
                                "Could not find Direct Debit record in RenderDirectDebitSetup().");
                        }
                    }
                    else
                    {
                        result += new Result(
                            this,
                            ResultCodesApplet.FAILEDLoad,
                            ResultSeverity.Error,
                            ServerApplication.Strings.LoadLocalString(
                            "ManageDirectDebitApplet_RenderDirectDebitSetupLoadFail"));
                    }
                }
                else
                {
                    result += new Result(
                        this,
                        ResultCodesApplet.NULLComponent,
                        ResultSeverity.Error,
                        ServerApplication.Strings.LoadLocalString(
                        "ManageDirectDebitApplet_RenderDirectDebitSetupNullComponent"));
                }
            }
            return result;
        }

        /// <summary>
        /// Loads every direct debit setup row and returns the key of row 0, ignoring any further
        /// rows. The out value stays NullDefault.IntDefault when the component cannot be created,
        /// the load fails or no data is found, and it is assigned on every path before returning.
        /// </summary>
        private Result GetDirectDebitSetupKey(out int p_iDirectDebitSetupKey)
        {
            Result result = Result.Success;
            int DirectDebitSetupKey = NullDefault.IntDefault;

            IDirectDebitSetupCollection objDirectDebitSetupCollection =
                ServerApplication.NewComponent("Welririx.Billing.DirectDebitSetupCollection", this.CurrentUser)
                as IDirectDebitSetupCollection;

            if (objDirectDebitSetupCollection != null)
            {
                result += objDirectDebitSetupCollection.Load();

                if (result.IsSuccess)
                {
                    if (!result.IsNoDataFound)
                    {
                        DirectDebitSetupKey = ((IDirectDebitSetup)objDirectDebitSetupCollection[0]).DirectDebitSetupKey;
                    }
                }
                else
                {
                    result += new Result(
                        this,
                        ResultCodesApplet.FAILEDLoad,
                        ResultSeverity.Error,
                        "Could not load Direct Debit Collection component in GetDirectDebitSetupKey().");
                }
            }
            else
            {
                result += new Result(
                    this,
                    ResultCodesApplet.NULLComponent,
                    ResultSeverity.Error,
                    "Could not create Direct Debit Collection component in GetDirectDebitSetupKey().");
            }
            p_iDirectDebitSetupKey = DirectDebitSetupKey;
            return result;
        }

        /// <summary>
        /// Does the opposite of ClearRule. It blanks the override link label and swaps in
        /// BillTypeControls so the bill type's own amounts can be edited. UseDDSetupDefault is not
        /// changed here, because the save recomputes it from the field values.
        /// </summary>
        public Result OnClickLinkOverride()
        {
            Result result = Result.Success;
            result += base.SetControlValueContaining("lblOverrideLink", "");

            result += this.SwapView("uccBillTypeControls",
                PagePath + "/BillTypeControls.ascx");

            // ebMaxDebitAmount is declared in BillTypeControls, the control swapped in just above.
            base.Page.AddCommand(new CmdSetFocus("ebMaxDebitAmount"));

            return result;
        }

        #endregion RenderDirectDebitSetup

        #region RenderBillTypeDirectDebitSetup

        /// <summary>
        /// Reloads the bill type rule from storage while keeping the values InitView copied in,
        /// then picks the control shown in uccBillTypeControls.
        /// </summary>
        private Result RenderBillTypeDirectDebitSetup()
        {
            Result result = Result.Success;

            IBillTypeDirectDebitSetup objBillTypeDirectDebitSetup =
                this.CompList.GetByID(m_BILLTYPEDIRECTDEBITSETUP)
                as IBillTypeDirectDebitSetup;

            if (objBillTypeDirectDebitSetup != null)
            {
                // Retain the BillType value in the setup object.
                int billTypeKey = objBillTypeDirectDebitSetup.BillType.BillTypeKey;
                BillingFamily billFamily = objBillTypeDirectDebitSetup.BillType.BillingFamily;

                // Retain the other values because we need to check if all of them are null.
                string criteria = objBillTypeDirectDebitSetup.ExtractAmountCriteria;
                decimal maxAmt = objBillTypeDirectDebitSetup.MaximumAmount;
                bool refresh = objBillTypeDirectDebitSetup.RefreshExtractAmount;
                bool comb = objBillTypeDirectDebitSetup.CombineAmount;
                bool useDefaults = objBillTypeDirectDebitSetup.UseDDSetupDefault;

                // LoadByKey overwrites the component's fields, which is why the values above are
                // captured first. Assigning rather than adding loses nothing, because result was
                // only Success at this point.
                result = objBillTypeDirectDebitSetup.LoadByKey();
                if (result.IsSuccess)
                {
                    // For the add case, we want to restore the stored key value.
                    if (objBillTypeDirectDebitSetup.BillTypeDirectDebitSetupKey <= 1)
                    {
                        objBillTypeDirectDebitSetup.BillType.BillTypeKey = billTypeKey;
                        objBillTypeDirectDebitSetup.BillType.BillingFamily = billFamily;
                    }

                    // If all the original values were null, the default, we want to override
                    // with the hard defaults or diaplay would be blank.
                    if (criteria == Welririx.Core.Business.NullDefault.StringDefault)
                    {
                        criteria = "Principal";
                    }

                    // All five captured values are written back over what LoadByKey returned, so
                    // the form shows the values InitView supplied. Criteria is the only one
                    // altered: it becomes "Principal" when it equals NullDefault.StringDefault.
                    objBillTypeDirectDebitSetup.ExtractAmountCriteria = criteria;
                    objBillTypeDirectDebitSetup.MaximumAmount = maxAmt;
                    objBillTypeDirectDebitSetup.RefreshExtractAmount = refresh;
                    objBillTypeDirectDebitSetup.CombineAmount = comb;
                    objBillTypeDirectDebitSetup.UseDDSetupDefault = useDefaults;

                    // The link label is looked up by the ID ttOverrideLink, and its first label is
                    // the one cleared.
                    Welririx.UI.Web.Controls.TextTemplate objOverrideLabel =
                        base.FindControl("ttOverrideLink") as Welririx.UI.Web.Controls.TextTemplate;
                    // A rule that does not use the defaults shows BillTypeControls with the link
                    // label blanked, the same state OnClickLinkOverride leaves. Otherwise
                    // BlankOverride is shown, as after ClearRule.
                    if (!useDefaults)
                    {
                        objOverrideLabel.Labels[0].Text = "";
                        result += this.SwapView("uccBillTypeControls", PagePath + "/BillTypeControls.ascx");
                    }
                    else
                    {                   
                        result += this.SwapView("uccBillTypeControls", PagePath + "/BlankOverride.ascx");
                    }
                }
                else
                {
                    result += new Result(
                        this,
                        ResultCodesApplet.FAILEDLoad,
                        ResultSeverity.Error,
                        ServerApplication.Strings.LoadLocalString(
                        "DirectDebitBillTypeSetupApplet_RenderBillTypeDirectDebitSetupLoadFail"));
                }
            }
            else
            {
                result += new Result(
                    this,
                    ResultCodesApplet.NULLComponent,
                    ResultSeverity.Error,
                    ServerApplication.Strings.LoadLocalString(
                    "DirectDebitBillTypeSetupApplet_RenderBillTypeDirectDebitSetupNullComponent"));
            }
            return result;
        }

        #endregion RenderBillTypeDirectDebitSetup

        #endregion Methods
    }
}
