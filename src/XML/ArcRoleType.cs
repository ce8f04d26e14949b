/*
 * Arc role URIs compared with an arc's xlink arcrole value. The first six are dimensional
 * relations between hypercubes, dimensions, domains and members. The last three are the
 * parent-child, summation-item and concept-label relations.
 */
namespace iFileCoreBase.XML
{
    public static class ArcRoleType
    {
        public const string Dom_Mem = "http://xbrl.org/int/dim/arcrole/domain-member";
        public const string Hyc_All = "http://xbrl.org/int/dim/arcrole/all";
        public const string Hyc_NotAll = "http://xbrl.org/int/dim/arcrole/notAll";
        public const string Hyc_Dim = "http://xbrl.org/int/dim/arcrole/hypercube-dimension";
        public const string Dim_Def = "http://xbrl.org/int/dim/arcrole/dimension-default";
        public const string Dim_Dom = "http://xbrl.org/int/dim/arcrole/dimension-domain";
        public const string Par_Ch = "http://www.xbrl.org/2003/arcrole/parent-child";
        public const string Summ_It = "http://www.xbrl.org/2003/arcrole/summation-item";
        public const string Cnc_Lbl = "http://www.xbrl.org/2003/arcrole/concept-label";
    }
}
