/*
 * Wraps a global expression and reports its name and expression text. It does so only while that
 * expression is still held in one of the extended global expression tables. Otherwise both
 * properties give null.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public class DEsubroutine : DEobject 
    {
        private GlobalExpression _ce;

        public DEsubroutine(GlobalExpression ce)
        {
            _ce = ce;
        }


        public override string Name
        {
            get
            {
                if (_ce != null)
                {                    
                    // Membership is rechecked on every read, so removing the expression from all
                    // tables makes this return null without the wrapper changing.
                    foreach (ExtendedGlobalTable egt in Tables.extendedGlobalExpList)
                    {
                        if (egt.globalExpressionTableEntries.Contains(_ce))
                            return _ce.Name;
                    }
                }
                return null;
            }
        }

        public override string Content1
        {
            get
            {
                if (_ce != null)
                {
                    foreach (ExtendedGlobalTable egt in Tables.extendedGlobalExpList)
                    {
                        // Same membership test as Name, but the expression text is returned
                        // instead of the name.
                        if (egt.globalExpressionTableEntries.Contains(_ce))
                            return _ce.Expression;
                    }
                }
                return null;
            }
        }
    }
}
