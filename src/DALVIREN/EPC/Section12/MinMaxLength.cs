/*
 * One length rule per URI component: min and max bound that component, groupConstraint bounds the
 * running total through it, and isFixedLimit requires that total exactly.
 */
namespace DALVIREN.EPC.Section12
{
    class MinMaxLength
    {
        public int min { get; private set; }
        public int max { get; private set; }
        public int groupConstraint { get; private set; }
        public bool isFixedLimit { get; private set; }

        public MinMaxLength(int min, int max, int groupConstraint, bool isFixedLimit)
        {
            this.min = min;
            this.max = max;
            this.groupConstraint = groupConstraint;
            this.isFixedLimit = isFixedLimit;
        }
    }
}
