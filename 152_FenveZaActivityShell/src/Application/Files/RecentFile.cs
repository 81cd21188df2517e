/*
 * Plain data record for one recent file. Its constructors chain, each adding one field to the
 * previous one, so every constructor that takes a path sets Location.
 */
using System;

namespace FenveZa.ActivityShell.Application.Files
{
  public class RecentFile
  {
    public string Name { get; set; }

    public string Description { get; set; }

    public Uri ImageUri { get; set; }

    public DateTime LastOpenedDateTime { get; set; }

    public Uri Location { get; set; }

    public string ActivityId { get; set; }

    public RecentFile()
    { }

    public RecentFile(string path)
    {
      // new Uri(path) throws on a null path, or on a relative one such as "docs\a.txt", because
      // only absolute URIs or rooted file paths parse.
      Location = new Uri(path);
    }

    public RecentFile(string path, string name) : this(path)
    {
      Name = name;
    }

    public RecentFile(string path, string name, DateTime lastOpenedDateTime) : this(path, name)
    {
      LastOpenedDateTime = lastOpenedDateTime;
    }
  }
}
