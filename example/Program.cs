/*
 * Picks a part's receiveData by the first argument and passes it each later argument as hex, in
 * order, printing each result on its own line. As the tests show, the parsers keep unfinished
 * input between calls, so a frame split over two arguments is joined.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Example
{
    /// <summary>
    /// Passes each hex argument in turn to the named part's DataParser.receiveData and prints what it returns.
    /// </summary>
    public class Program
    {
        private static readonly Dictionary<string, Func<string, string>> parts = new Dictionary<string, Func<string, string>>
        {
            { "BraroMex", BraroMex.DataParser.receiveData },
            { "RenbeNo", RenbeNo.DataParser.receiveData },
            { "Jt705DataParser", Jt705DataParser.DataParser.receiveData },
            { "BriteTia", BriteTia.DataParser.receiveData },
            { "ZenreRix", ZenreRix.DataParser.receiveData },
        };

        public static int Main(string[] args)
        {
            Func<string, string> receiveData;
            if (args.Length == 0 || !parts.TryGetValue(args[0], out receiveData))
            {
                Console.WriteLine("usage: <Part> <hex> [<hex> ...], Part: " + string.Join(", ", parts.Keys));
                return 1;
            }
            foreach (var hex in args.Skip(1))
            {
                // Null comes back for incomplete or unmatched input and prints as "null".
                Console.WriteLine(receiveData(hex) ?? "null");
            }
            return 0;
        }
    }
}
