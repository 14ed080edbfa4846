using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A named choice of O-D pairs of a zone group, used to filter the assignment outputs.
    /// </summary>
    public partial class AssignZoneODSelection
    {
        private AssignZoneODSelectionItem FindItem(AssignZone origin, AssignZone destination)
        {
            return AssignZoneODSelectionItems.FirstOrDefault(i => i.OriginZone == origin && i.DestinationZone == destination);
        }

        public bool GetODIsSelected(AssignZone origin, AssignZone destination)
        {
            AssignZoneODSelectionItem item = FindItem(origin, destination);
            return item != null && item.IsSelected;
        }

        public void SetODIsSelected(AssignZone origin, AssignZone destination, bool isSelected)
        {
            AssignZoneODSelectionItem item = FindItem(origin, destination);
            if (item == null)
            {
                item = new AssignZoneODSelectionItem { OriginZone = origin, DestinationZone = destination };
                item.AssignZoneODSelection = this;
            }
            item.IsSelected = isSelected;
        }

        /// <summary>
        /// A copy of the selection (not yet in a zone group) with the same O-D pairs.
        /// </summary>
        public AssignZoneODSelection Clone()
        {
            AssignZoneODSelection clone = new AssignZoneODSelection
            {
                Name = Name,
                ODSelectionType = ODSelectionType,
                IsSelected = IsSelected,
            };
            foreach (AssignZoneODSelectionItem item in AssignZoneODSelectionItems)
                clone.SetODIsSelected(item.OriginZone, item.DestinationZone, item.IsSelected);
            return clone;
        }
    }
}
