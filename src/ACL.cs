using System.Collections.Generic;

public sealed class ACL
{
    public string text { get; set; }
    public string t { get; set; }
    public object Tag;
    public object n { get; set; }
    public object k { get; set; }
    public object l { get; set; }
    public byte[] b { get; set; }
    public long p = -1;

    /// <summary>
    /// Created up front, so LstC never returns null and both setters can append to it.
    /// </summary>
    private List<ACL> _LstC = new List<ACL>();
    public List<ACL> LstC
    {
        get { return _LstC; }
        // Assigning appends each non-null item to the existing list rather than replacing it; a
        // null list adds nothing.
        set {
            if (value != null) {
                foreach (var acl in value) {
                    if (acl != null) {
                        _LstC.Add(acl);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Write-only: each assignment appends one non-null child.
    /// </summary>
    public ACL C {
        set { if (value != null) _LstC.Add(value); }
    }
}
