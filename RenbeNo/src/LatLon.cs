/*
 * Holds one decoded position: signed degrees plus the coordinate-type flag bit.
 */
namespace RenbeNo
{
    public class LatLon
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public int LocationType { get; set; }
    }
}
