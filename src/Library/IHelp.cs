namespace Library
{
    /// <summary>
    /// Help attached to something: a help file path and a topic inside it. Define registers it.
    /// </summary>
    public abstract class IHelp
    {
        private string _path;
        private string _topic;

        protected IHelp(string path, string topic)
        {
            _path = path;
            _topic = topic;
        }

        public abstract void Define();

        public string helpID()
        {
            return _topic;
        }

        public string helppath()
        {
            return _path;
        }
    }
}
