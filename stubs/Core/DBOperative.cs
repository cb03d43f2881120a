// Stand-in for the Welririx framework (Welririx.Core.Data): conditions that a collection turns into its WHERE clause.
namespace Welririx.Core.Data
{
    using System.Collections.Generic;

    public enum ComparisonOperator
    {
        Equal,
        EqualsTo = Equal
    }

    public class IDOperativeByCommonID
    {
        public IDOperativeByCommonID(string p_sModule, string p_sColumn, ComparisonOperator p_Operator, object p_Value)
        {
            Module = p_sModule;
            Column = p_sColumn;
            Operator = p_Operator;
            Value = p_Value;
        }

        public string Module { get; private set; }

        /// <summary>"Table.Column"</summary>
        public string Column { get; private set; }

        public ComparisonOperator Operator { get; private set; }

        public object Value { get; private set; }
    }

    public class DBOperativeCollection : List<IDOperativeByCommonID>
    {
    }
}
