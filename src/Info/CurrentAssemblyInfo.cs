namespace SelveVia.Info
{
    internal class CurrentAssemblyInfo
    {
        public const string CompanyName = "SelveVia";
        public const string Title = "MMF Scavenger log features";
        public const string ProductName = "MetaMind Framework";
        public const string Description = "MMF Scavenger log features";
        public const string Copyright = "Copyright © 2009-2010 SelveVia";
        public const string Guid = "{86522b41-ff08-4961-ba79-e1d9a3ef2938}";
        public const string Version = "00.50.05";
        public const string Trademark = "FileMind and Renravio are registered trademarks of DalroDex LLC";                                
    }
}
