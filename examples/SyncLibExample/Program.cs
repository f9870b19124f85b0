using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telnenia.Norrevan.Sync.Lib;

namespace SyncLibExample
{
    /// <summary>
    /// Signs in to the API through SyncManager and, when given a point, creates it in a layer of the
    /// user's client and uploads a photo of it:
    /// SyncLibExample.exe login senha [longitude latitude camada [valor ...]] [--foto arquivo.jpg]
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            var arguments = args.ToList();
            string photo = null;
            // The --foto option and its value are taken out before the positional count, so they
            // may stand anywhere. A trailing --foto with no value stays in the list as an ordinary
            // argument.
            int photoOption = arguments.IndexOf("--foto");
            if (photoOption >= 0 && photoOption + 1 < arguments.Count)
            {
                photo = arguments[photoOption + 1];
                arguments.RemoveRange(photoOption, 2);
            }
            // Two arguments only sign in, and five or more also create a point. Three or four
            // would give a point without its layer, so they get the usage text.
            if (arguments.Count < 2 || arguments.Count == 3 || arguments.Count == 4)
            {
                Console.WriteLine("uso: SyncLibExample.exe login senha [longitude latitude camada [valor ...]] [--foto arquivo.jpg]");
                return 2;
            }

            try
            {
                // Each .Result wraps a failure in an AggregateException, which the catch below
                // turns into exit code 1.
                int clientId = SyncManager.VerifyAuthenticationParams(arguments[0], arguments[1]).Result;
                Console.WriteLine("Cliente: " + clientId);
                Console.WriteLine("Autenticado: " + SyncManager.Authenticate(arguments[0], arguments[1]).Result);
                if (arguments.Count < 5)
                    return 0;

                // Everything after the layer goes through as a string attribute value, in the
                // order given.
                var values = arguments.Skip(5).Cast<object>().ToList();
                List<int> identifiers = SyncManager.CreateNorrevanPoint(arguments[2], arguments[3], arguments[4], values, clientId).Result;
                // identifiers[0] is the feature and identifiers[1] is the row; UploadPhoto takes
                // the same list.
                Console.WriteLine("Ponto criado: feature " + identifiers[0] + ", linha " + identifiers[1]);

                if (photo != null)
                    Console.WriteLine("Foto enviada: " + SyncManager.UploadPhoto(identifiers, photo, Path.GetFileNameWithoutExtension(photo)).Result);
                return 0;
            }
            catch (AggregateException ex)
            {
                Console.WriteLine("Erro: " + ex.InnerException.Message);
                return 1;
            }
        }
    }
}
