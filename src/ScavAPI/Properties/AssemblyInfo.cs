using System.Reflection;
using SelveVia.Info;

[assembly: AssemblyTitle(CurrentAssemblyInfo.Title)]
[assembly: AssemblyDescription(CurrentAssemblyInfo.Description)]
[assembly: AssemblyCompany(CurrentAssemblyInfo.CompanyName)]
[assembly: AssemblyProduct(CurrentAssemblyInfo.ProductName)]
[assembly: AssemblyCopyright(CurrentAssemblyInfo.Copyright)]
[assembly: AssemblyTrademark(CurrentAssemblyInfo.Trademark)]
[assembly: AssemblyVersion(CurrentAssemblyInfo.Version)]
[assembly: AssemblyFileVersion(CurrentAssemblyInfo.Version)]
