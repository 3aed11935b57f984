// Stand-in for DevExpress XPO (DevExpress.Data.Filtering): the criteria FileBucketStore builds, evaluated against loaded objects.
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace DevExpress.Data.Filtering
{
    /// <summary>
    /// Only Equal and Like are defined here; DevExpress's BinaryOperatorType also has NotEqual,
    /// Greater, Less and the other comparisons.
    /// </summary>
    public enum BinaryOperatorType
    {
        Equal,
        Like
    }

    public abstract class CriteriaOperator
    {
        internal abstract bool Fit(object target);

        public static CriteriaOperator Parse(string criteria, params object[] parameters)
        {
            CriteriaOperator result = null;
            int index = 0;
            foreach (string term in Regex.Split(criteria.Trim(), @"\s+AND\s+", RegexOptions.IgnoreCase))
            {
                // Only terms of the form Name = ? joined by AND are accepted here, and anything
                // else throws. DevExpress's Parse reads its whole criteria language, including OR,
                // NOT, other comparisons and functions.
                Match match = Regex.Match(term, @"^([\w.]+)\s*=\s*\?$");
                if (!match.Success)
                {
                    throw new ArgumentException("Unsupported criteria: " + term);
                }
                CriteriaOperator operand = new BinaryOperator(match.Groups[1].Value, parameters[index++]);
                result = result == null ? operand : And(result, operand);
            }
            return result;
        }

        public static CriteriaOperator And(CriteriaOperator left, CriteriaOperator right)
        {
            return new GroupOperator(left, right);
        }
    }

    public class BinaryOperator : CriteriaOperator
    {
        private readonly string propertyName;
        private readonly object value;
        private readonly BinaryOperatorType operatorType;

        public BinaryOperator(string propertyName, object value) : this(propertyName, value, BinaryOperatorType.Equal)
        {
        }

        public BinaryOperator(string propertyName, object value, BinaryOperatorType operatorType)
        {
            this.propertyName = propertyName;
            this.value = value;
            this.operatorType = operatorType;
        }

        internal override bool Fit(object target)
        {
            object member = target;
            foreach (string name in propertyName.Split('.'))
            {
                if (member == null)
                {
                    break;
                }
                member = member.GetType().GetProperty(name).GetValue(member, null);
            }
            if (operatorType == BinaryOperatorType.Equal)
            {
                return Equals(member, value);
            }
            string pattern = "^" + string.Join(".*", ((string)value).Split('%').Select(Regex.Escape)) + "$";
            return member is string && Regex.IsMatch((string)member, pattern, RegexOptions.Singleline);
        }
    }

    public class GroupOperator : CriteriaOperator
    {
        private readonly CriteriaOperator[] operands;

        public GroupOperator(params CriteriaOperator[] operands)
        {
            this.operands = operands;
        }

        internal override bool Fit(object target)
        {
            return operands.All(operand => operand.Fit(target));
        }
    }
}
