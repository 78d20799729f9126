/*
 * Holds a geographic position as longitude and latitude doubles, both defaulting to zero.
 */
namespace FyberPlugin
{
    public class Location
    {
        public Location()
        {
        }

        public double Long
        {
            get;
            set;
        }

        public double Lat
        {
            get;
            set;
        }
    }
}
