/*
 * Returns length random digits; Random.Range's upper bound of 10 is exclusive, so each digit is
 * between 0 and 9.
 */
using System.Linq;

public static class CodeGenerator
{
    public static string GenerateNumberCode(int length)
    {
        return string.Concat(Enumerable.Range(0, length).Select(i => UnityEngine.Random.Range(0, 10)));
    }
}
