/*
 * Wraps a UMD, GPI output or LED control expression as a DEobject, exposing its name, description
 * and expression text. Each getter checks that the expression is non-null, is one of those three
 * types and is still in the matching Tables list, and returns null otherwise.
 */
using System;
using System.Linq;

namespace TallyConsoleApplication
{
    public class DEstatusexpression : DEobject
    {
        /// <summary>
        /// Held as the base type; the getters cast it to the concrete type so that they can search
        /// the correctly typed list.
        /// </summary>
        StatusDeviceControlExpression _dce;
        string _nodeType;

        public DEstatusexpression(StatusDeviceControlExpression dce, string nodeType) : base()
        {
            _dce = dce;
            _nodeType = nodeType;
        }

        public override string Name {
            get {
                // The type test picks which table to search, so an expression of another subclass,
                // or one removed from its table, yields null.
                if (_dce != null && (
                    (_dce is UMDControlExpression && Tables.umdControlExpList.Contains((UMDControlExpression)_dce)) ||
                    (_dce is GPIOutputControlExpression && Tables.gpiControlExpList.Contains((GPIOutputControlExpression)_dce)) ||
                    (_dce is LEDControlExpression && Tables.LEDControlExpList.Contains((LEDControlExpression)_dce))))
                    return _dce.Name; 
                else return null;
            } 
        }

        public override string Description {
            get {
                if (_dce != null && (
                    (_dce is UMDControlExpression && Tables.umdControlExpList.Contains((UMDControlExpression)_dce)) ||
                    (_dce is GPIOutputControlExpression && Tables.gpiControlExpList.Contains((GPIOutputControlExpression)_dce)) ||
                    (_dce is LEDControlExpression && Tables.LEDControlExpList.Contains((LEDControlExpression)_dce))))
                    return _dce.Description; 
                else return null;
            } 
        }

        public override string Content1 { 
            get {
                if (_dce != null && ( 
                    (_dce is UMDControlExpression && Tables.umdControlExpList.Contains((UMDControlExpression)_dce)) ||
                    (_dce is GPIOutputControlExpression && Tables.gpiControlExpList.Contains((GPIOutputControlExpression)_dce)) ||
                    (_dce is LEDControlExpression && Tables.LEDControlExpList.Contains((LEDControlExpression)_dce))))
                    return _dce.Expression; 
                else return null;
            } 
        }

        public override string Content2 { 
            get { 
                return "Not implemented";
            } 
        }

        /// <summary>
        /// The default evaluation is the expression text, so it is null whenever the membership
        /// check in Content1 fails.
        /// </summary>
        public override string DefaultEvaluation {
            get { 
                return Content1; 
            } 
        }
    }
}
