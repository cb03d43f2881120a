// The start: a console that plays the web gateway. It opens the Direct Debit Setup applet and takes the user's
// actions as typed lines (see Gateway.Execute), printing after each what the applet sent to the client.
namespace Welririx.Billing.Examples
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.IO;
    using Welririx.Core.UI.Web;
    using Welririx.Data;

    #endregion

    public static class Program
    {
        public static void Main()
        {
            string l_sFolder = AppDomain.CurrentDomain.BaseDirectory;
            if (!File.Exists(Database.FileName))
            {
                Database.Execute(File.ReadAllText(Path.Combine(l_sFolder, "Billing", "DirectDebit.sql")));
            }
            Gateway l_gateway = new Gateway(Path.Combine(l_sFolder, "WebGateway"));
            Print(l_gateway.Open("Welririx.Billing.ManageDirectDebitApplet", "applets/DirectDebitApplet"));
            for (string l_sLine = Console.ReadLine(); l_sLine != null; l_sLine = Console.ReadLine())
            {
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("$ " + l_sLine);
                }
                Print(l_gateway.Execute(l_sLine));
            }
        }

        private static void Print(List<string> p_Lines)
        {
            p_Lines.ForEach(Console.WriteLine);
        }
    }
}
