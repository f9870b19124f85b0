using System;
using Telnenia.Norrevan.Sync.Lib;

namespace SyncLibExample
{
    /// <summary>
    /// Signs in to the API through SyncManager: SyncLibExample.exe login password
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("uso: SyncLibExample.exe login senha");
                return 2;
            }

            try
            {
                int clientId = SyncManager.VerifyAuthenticationParams(args[0], args[1]).Result;
                Console.WriteLine("Cliente: " + clientId);
                Console.WriteLine("Autenticado: " + SyncManager.Authenticate(args[0], args[1]).Result);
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
