<%@ Control Language="C#" Inherits="Welririx.Billing.BlankOverride" %>
