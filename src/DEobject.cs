/*
 * Base type for the DE objects, in which every member is virtual and returns null by default.
 * Subclasses override only the members that apply to them, so callers must treat null as "not
 * available". The indexer makes a plain object act as a one-item sequence, and GetOverrideName
 * passes names through unchanged.
 */
namespace TallyConsoleApplication
{
    public class DEobject
    {
        public virtual string Name { get { return null; } }

        public virtual string Resource { get { return null; } }

        /// <summary>
        /// IOSpec is a string property, distinct from the GetIOSpec methods, which return DEiospec
        /// objects.
        /// </summary>
        public virtual string IOSpec { get { return null; } }

        public virtual DEiospec GetIOSpec(int idx) { return null; }

        public virtual DEiospec GetIOSpec() { return null; }

        public virtual DEresource GetResource() { return null; }

        public virtual DEioname GetIOName() { return null; }

        public virtual DEgpinumber GetGPINumber() { return null; }

        public virtual string GetIOName(int idx) { return null; }

        public virtual string GetGPINumber(int idx) { return null; }

        public virtual string IOName { get { return null; } }

        public virtual string Long { get { return null; } }

        public virtual string Short { get { return null; } }

        public virtual string StyleA { get { return null; } }

        public virtual string StyleB { get { return null; } }

        public virtual string Number { get { return null; } }

        public virtual string Start { get { return null; } }

        public virtual string Length { get { return null; } }

        public virtual string ListL { get { return null; } }

        public virtual string ListP { get { return null; } }

        public virtual string TSIName { get { return null; } }

        public virtual string TSIID { get { return null; } }

        public virtual DEport Port { get { return null; } }

        public virtual string Connector { get { return null; } }

        public virtual string Pin { get { return null; } }

        public virtual string Description { get { return null; } }

        public virtual string Content1 { get { return null; } }

        public virtual string Content2 { get { return null; } }

        public virtual string RCPIndex { get { return null; } }

        public virtual string RCPNumber { get { return null; } }

        public virtual string RCPBitmap { get { return null; } }

        public virtual string GPI { get { return null; } }

        public virtual string LogicalIndexInGroup { get { return null; } }

        public virtual string LogicalNumberInGroup { get { return null; } }

        public virtual string LogicalBitmapInGroup { get { return null; } }

        public virtual string GroupIndex { get { return null; } }

        public virtual string GroupNumber { get { return null; } }

        public virtual string ID { get { return null; } }

        public virtual string GetRCPMacroDefinition(string macroName) { return null; }

        public virtual object GetObject(string parameterName) { return null; }

        /// <summary>
        /// The default is identity, so the given name comes back unchanged unless a subclass
        /// overrides it.
        /// </summary>
        public virtual string GetOverrideName(string name) { return name; }

        /// <summary>
        /// Text used when the object is evaluated without naming a property; the subclasses point
        /// it at Name, Content1 or ToString.
        /// </summary>
        public virtual string DefaultEvaluation { get { return null; } }

        /// <summary>
        /// Index 0 returns the object itself, and every other index, including negatives, returns
        /// null. A single object therefore behaves like a one-item list. DEioname overrides this to
        /// index its entries.
        /// </summary>
        public virtual DEobject this[int idx] { 
            get {
                if (idx == 0) return this;
                else return null;
            }
        }

    }
}
