// Stand-in for the RTLService plug-in's RTL.GetText: not that plug-in. It gives the text back in
// right-to-left order (its characters reversed) and does no letter shaping.
namespace RTLService
{
    public static class RTL
    {
        public static string GetText(string text)
        {
            var characters = text.ToCharArray();
            System.Array.Reverse(characters);
            return new string(characters);
        }
    }
}
