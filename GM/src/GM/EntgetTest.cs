/*
 * Declares an empty class with no members or behaviour.
 */
namespace GM
{
    class EntgetTest
    {
    }
}
