// Stand-in for the Welririx framework (Welririx.Core): the result of an action, with every message it gathered.
namespace Welririx.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public enum ResultSeverity
    {
        Information,
        Warning,
        Error,
        NoDataFound
    }

    public class Result
    {
        #region Declarations

        private readonly List<Result> m_Entries = new List<Result>();

        #endregion

        public Result(object p_Source, long p_Code, ResultSeverity p_Severity, string p_Message)
        {
            Source = p_Source;
            Code = p_Code;
            Severity = p_Severity;
            Message = p_Message;
            m_Entries.Add(this);
        }

        public Result(object p_Source, long p_Code, ResultSeverity p_Severity, string p_Message, Exception p_Exception)
            : this(p_Source, p_Code, p_Severity, p_Message + " (" + p_Exception.Message + ")")
        {
        }

        private Result()
        {
        }

        #region Properties

        public static Result Success
        {
            get { return new Result(); }
        }

        public object Source { get; private set; }

        public long Code { get; private set; }

        public ResultSeverity Severity { get; private set; }

        public string Message { get; private set; }

        public IEnumerable<Result> Entries
        {
            get { return m_Entries; }
        }

        public bool IsSuccess
        {
            get { return !m_Entries.Any(l_entry => l_entry.Severity == ResultSeverity.Error); }
        }

        public bool IsNoDataFound
        {
            get { return m_Entries.Any(l_entry => l_entry.Severity == ResultSeverity.NoDataFound); }
        }

        #endregion

        public static Result operator +(Result p_First, Result p_Second)
        {
            Result result = new Result();
            result.m_Entries.AddRange(p_First.m_Entries);
            result.m_Entries.AddRange(p_Second.m_Entries);
            return result;
        }

        public override string ToString()
        {
            return string.Join(Environment.NewLine, m_Entries.Select(l_entry => l_entry.Severity + ": " + l_entry.Message));
        }
    }
}
