namespace Automation.ObjectModel
{
    /// <summary>
    /// One named value of a UI object. Two properties are equal when their names are equal, so a
    /// list can be searched with IndexOf/Contains(new AAOABObjectProperty(name, "")).
    /// </summary>
    public class AAOABObjectProperty
    {
        private readonly string name;
        private string value;

        public AAOABObjectProperty(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public string Name
        {
            get { return name; }
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public override bool Equals(object obj)
        {
            AAOABObjectProperty other = obj as AAOABObjectProperty;
            return other != null && string.Equals(name, other.name);
        }

        public override int GetHashCode()
        {
            return name == null ? 0 : name.GetHashCode();
        }
    }
}
