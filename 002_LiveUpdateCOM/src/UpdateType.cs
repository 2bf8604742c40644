using System;

namespace LiveUpdateCOM
{
  // One entry of update.xml's FileList or UpdateList; part 3's LiveUpdateCOM compiles this file too.
  public struct UpdateType
  {
    public string Name;
    public double Size;
    public DateTime FileDate;
    public DateTime CreateDate;
    public string Description;
    public string FileName;
    public int UpdateNumber;
    public short WCID;
    public bool Notify;
    public bool Installed;
    public bool Duplicate;
  }
}
