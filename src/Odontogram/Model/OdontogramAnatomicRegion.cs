/*
 * Pairs a logical region name with a tooth number string; both are set only in the constructor and
 * are read-only from outside.
 */
namespace VelnoLin.Fundamentals.UI.Controls.Odontogram.Model
{
    public class OdontogramAnatomicRegion
    {
        public OdontogramAnatomicRegion(OdontogramAnatomicRegionName logicalName, string localizedToothNumber)
        {
            LogicalName = logicalName;
            LocalizedToothNumber = localizedToothNumber;
        }

        public OdontogramAnatomicRegionName LogicalName { get; private set; }
        public string LocalizedToothNumber { get; private set; }
    }
}
