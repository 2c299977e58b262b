/*
 * Runs one call from the command line. In cvr mode it fills a CVR30NavisionInput from positional
 * arguments and prints the XML text that GetCVR30Response returns. In profile mode it loads an XML
 * file and prints what XMLHandler_GetProfile returns. Any other argument shape prints usage to
 * stderr and exits with 2.
 */
using System;
using System.Xml;
using talrenix.dk.Transportlag.TSCVR30Manager;
using talrenix.dk.Transportlag.TSCVR30Objects;
using talrenix.dk.Transportlag.TSHandler;

// Plays the ERP caller of both libraries once:
//   example.exe cvr TYPEOFID TYPEOFREQUEST USERID PASSWORD [NUMBER [NAME [ROADNAME [HOUSENUMBER [POSTALCODE]]]]]
//   example.exe profile FILE.xml
class Program
{
    static int Main(string[] args)
    {
        if (args.Length >= 5 && args[0] == "cvr")
        {
            CVR30NavisionInput input = new CVR30NavisionInput();
            input.NSTypeOfId = args[1];
            input.NSTypeOfRequest = args[2];
            input.userId = args[3];
            input.password = args[4];
            // Optional arguments are positional, so a later one needs every earlier one; missing
            // ones become null. For example, `cvr CVR NUMBER u p 11223344` leaves searchName
            // through postCodeIdentifier null.
            input.unitIdentifier = Arg(args, 5);
            input.searchName = Arg(args, 6);
            input.streetName = Arg(args, 7);
            input.streetBuildingIdentifier = Arg(args, 8);
            input.postCodeIdentifier = Arg(args, 9);
            // traceText is passed by ref, and nothing prints it afterwards.
            string traceText = "";
            Console.WriteLine(new CVR30SearchManager().GetCVR30Response(input, ref traceText));
            return 0;
        }
        // Needs exactly two arguments. A file that cannot be read or parsed makes Load throw out
        // of Main instead of returning a code.
        if (args.Length == 2 && args[0] == "profile")
        {
            XmlDocument document = new XmlDocument();
            document.Load(args[1]);
            Console.WriteLine(new Handler().XMLHandler_GetProfile(document));
            return 0;
        }
        Console.Error.WriteLine("usage: example.exe cvr TYPEOFID TYPEOFREQUEST USERID PASSWORD [NUMBER [NAME [ROADNAME [HOUSENUMBER [POSTALCODE]]]]]");
        Console.Error.WriteLine("       example.exe profile FILE.xml");
        return 2;
    }

    static string Arg(string[] args, int index)
    {
        return index < args.Length ? args[index] : null;
    }
}
