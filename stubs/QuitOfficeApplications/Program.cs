// QuitOfficeApplications.exe: a stand-in, on machines without Office, for the helper that
// clsModule.QuitOfficeApplications starts from the program's folder and waits for, to end the
// Office applications before a replace. The stand-in applications (OfficeStandIn.dll) live inside
// the calling program and go when it lets go of them, so there is nothing to end here: it exits at
// once, which is all the caller waits for.
namespace QuitOfficeApplications
{
    static class Program
    {
        static void Main()
        {
        }
    }
}
