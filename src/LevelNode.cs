namespace TallyConsoleApplication
{
    /// <summary>
    /// One crosspoint level of a router, remembering the name it had when editing began so that a
    /// rename can be carried over to the level's resource device.
    /// </summary>
    public class LevelNode
    {
        private string _name;
        private string _oldName;

        public LevelNode(string name)
        {
            _name = name;
            _oldName = name;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string OldName
        {
            get { return _oldName; }
            set { _oldName = value; }
        }

        public bool IsRename
        {
            get { return _oldName != _name; }
        }

        /// <summary>
        /// Starts a new edit: the current name becomes the old name.
        /// </summary>
        public void InitLevelNode()
        {
            _oldName = _name;
        }
    }
}
