/*
 * Plain value struct pairing an ID string with a double Progress and a Hidden flag.
 */
namespace CYRETIX
{
    public struct AchievementData
    {
        public string ID;
        public double Progress;
        public bool Hidden;
    }
}
