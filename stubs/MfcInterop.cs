// Stand-in for the MFC host program's managed interop, which is a Windows host and not rebuilt here.
// It holds only the types and members the library calls; the host hands in its ICommandSource.
namespace Microsoft.VisualC.MFC
{
    public delegate void CommandHandler(uint cmdID);

    public interface ICommandSource
    {
        void AddCommandHandler(uint cmdID, CommandHandler cmdHandler);
    }

    public interface ICommandTarget
    {
        void Initialize(ICommandSource cmdSource);
    }
}

namespace MFC_Messaging
{
    public static class MFC_Interface
    {
        /// <summary>Posts a message to the host's main frame; with no host window there is none to reach.</summary>
        public static void sendMainframeMessage(int message, int param)
        {
        }
    }
}
