/*
 * Runs three demonstrations of the extension methods and writes each result to the console:
 * aligning a time to a quarter hour, an encryption round trip with one key, and binary-search
 * bounds on a sorted list.
 */
using System;
using System.Collections.Generic;
using Alrinor.Sprout.Extensions;

internal static class Program
{
    private static void Main()
    {
        // The remainder past the last quarter hour is dropped, so 12:48:31 prints as 12:45:00.
        Console.WriteLine("Aligned:   " + new DateTime(2019, 10, 2, 12, 48, 31).AlignToQuarter().ToString("s"));

        var encrypted = "Hello, Sprout".Encrypt("my key");
        Console.WriteLine("Encrypted: " + encrypted);
        Console.WriteLine("Decrypted: " + encrypted.Decrypt("my key").ConvertToString());

        var sorted = new List<int> { 1, 3, 3, 5 };
        // The run of 3s covers indexes 1 and 2, so this prints 1 and 3.
        Console.WriteLine("In [1, 3, 3, 5], 3 has LowerBound " + sorted.LowerBound(3) + " and UpperBound " + sorted.UpperBound(3));
    }
}
