// Stand-in for the Welririx framework (Welririx.Core.Business): the values that stand for "not set".
namespace Welririx.Core.Business
{
    using System;

    public static class NullDefault
    {
        public const int IntDefault = 0;
        public const string StringDefault = "";
        public const bool BoolDefault = false;
        public const decimal DecimalDefault = 0m;
        public static readonly DateTime DateTimeDefault = DateTime.MinValue;
    }
}
