/*
 * Exposes an output ControlExpression through Name, Description and Content1, which holds the
 * expression text. Each one returns null unless the expression is non-null and still present in
 * Tables.outputControlExpList.
 */
using System;
using System.Linq;

namespace TallyConsoleApplication
{
    public class DEoutputexpression : DEobject
    {
        ControlExpression _ce;

        public DEoutputexpression(ControlExpression ce) : base()
        {
            _ce = ce;
        }

        public override string Name { 
            get {
                // The list check runs on every read, so an expression removed from the table stops
                // returning data.
                if (_ce != null && Tables.outputControlExpList.Contains(_ce)) return _ce.Name;
                else return null;
            } 
        }

        public override string Description 
        { get {
                if (_ce != null && Tables.outputControlExpList.Contains(_ce)) return _ce.Description;
                return null;
            } 
        }

        public override string Content1 { 
            get {
                if (_ce != null && Tables.outputControlExpList.Contains(_ce)) return _ce.Expression;
                return null;
            } 
        }
    }
}
