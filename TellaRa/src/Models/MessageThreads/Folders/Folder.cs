/*
 * Describes a message folder by optional numeric id, name and type. The two-argument constructor
 * leaves Type at its enum default.
 */
namespace TellaRa.Models.MessageThreads.Folders
{
    public class Folder
    {
        public Folder() { }

        public Folder(int? id, string name)
        {
            Id = id;
            Name = name;
        }

        public int? Id { get; set; }

        public string Name { get; set; }

        public FolderType Type { get; set; }
    }
}
