// Stand-in for the Track-It administration business objects (TrackIt.Core.BOM.Administration), written for this project.
namespace TrackIt.Core.BOM.Administration
{
    public class TechnicianInfo
    {
        public TechnicianInfo(string name)
        {
            Name = name;
        }

        internal TechnicianInfo(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
    }

    public class Priority
    {
        internal Priority(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
    }

    public class User
    {
        public string FullName { get; set; }
        public string SID { get; internal set; }
    }
}
