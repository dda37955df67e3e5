using System;

namespace EPUBOptimizer
{
    /// <summary>
    /// One tag of TagOptimizer's tag list: the text before the tag, the opening tag, the text
    /// before its closing tag and the closing tag. A struct, so callers change a copy and write it
    /// back into the list.
    /// </summary>
    internal struct TagListItem
    {
        public int ID;
        public int ParentID;
        public String LeadIn;
        public String TagIn;
        public String TagVal;
        public String TagOut;
        public bool Modified;
    }
}
