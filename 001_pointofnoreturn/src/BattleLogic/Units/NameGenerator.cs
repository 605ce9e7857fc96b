/*
 * Names an object by appending a shared static counter to its ToString text; the first call
 * appends 1, the second 2.
 */
namespace BattleLogic.Units
{
    public static class NameGenerator
    {
        private static int start = 0;

        public static string GenerateName(object obj)
        {
            start++;
            return obj.ToString() + start.ToString();
        }
    }
}
