// Stand-in for the VBA type library's Collection: the library only receives one, it calls
// none of its members.
namespace VBA
{
    public class Collection
    {
    }
}
