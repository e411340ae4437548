/*
 * Turns the server properties reported by the Noah client into public read-only objects. Load
 * opens a client connection, reads the raw properties, and passes them to the internal
 * NoahProperties constructor before the connection is disposed. The constructor copies each value
 * across and builds server and client NoahVersion objects through ToNoahVersion. Each of these
 * pairs a System.Version with a separate patch string. No state is shared between instances.
 */
namespace Privevex.Noah.BusinessAPI
{
    using Privevex.Noah;
    using Privevex.Noah.ClientIF;
    using System.Runtime.CompilerServices;
    using System.Security;

    /// <summary>
    /// Immutable from outside: setters are private and the only constructor is internal, so callers
    /// outside this assembly can read a version but never build or alter one.
    /// </summary>
    public class NoahVersion
    {
        public int FileMajorPart { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int FileMinorPart { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int FileBuildPart { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int FilePrivatePart { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public string PatchVersion { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// The four parts are stored as passed, with no range check; PatchVersion may be null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal NoahVersion(int fileMajorPart, int fileMinorPart, int fileBuildPart, int filePrivatePart, string patchVersion)
        {
            FileMajorPart = fileMajorPart;
            FileMinorPart = fileMinorPart;
            FileBuildPart = fileBuildPart;
            FilePrivatePart = filePrivatePart;
            PatchVersion = patchVersion;
        }
    }

    /// <summary>
    /// Read-only view of server properties, as the Noah client gives them; setters are private.
    /// </summary>
    public class NoahProperties
    {
        /// <summary>
        /// Null when the client reports no server version, because ToNoahVersion returns null for a
        /// null System.Version.
        /// </summary>
        public NoahVersion ServerVersion { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public NoahVersion ClientVersion { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public string ManagedDbAssemblyName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// Nullable, so null means unknown, separate from an explicit false.
        /// </summary>
        public bool? ModulesCanSetPatient { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int MaxPublicBlobSize { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int MaxPrivateBlobSize { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int MaxFastViewBlobSize { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int ActionConverterPackageVersion { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public NoahServerType? ServerType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public string CloudVersion { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public string CloudIdpVersion { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal NoahProperties(Privevex.Noah.ClientIF.NoahProperties np)
        {
            // Each version pairs its System.Version with its own patch string. When the version is
            // null, the patch string is dropped along with it rather than kept alone.
            ServerVersion = ToNoahVersion(np.ServerVersion, np.ServerPatchVersion);
            ClientVersion = ToNoahVersion(np.ClientVersion, np.ClientPatchVersion);
            ManagedDbAssemblyName = np.ManagedDbAssemblyName;
            ModulesCanSetPatient = np.ModulesCanSetPatient;
            MaxPublicBlobSize = np.MaxPublicBlobSize;
            MaxPrivateBlobSize = np.MaxPrivateBlobSize;
            MaxFastViewBlobSize = np.MaxFastViewBlobSize;
            ActionConverterPackageVersion = np.ActionConverterPackageVersion;
            // The explicit cast keeps null as null. A value is carried over by its underlying
            // number, without checking that it names a defined NoahServerType member.
            ServerType = (NoahServerType?)np.ServerType;
            CloudVersion = np.CloudVersion;
            CloudIdpVersion = np.CloudIdpVersion;
        }

        /// <summary>
        /// Maps Major, Minor, Build and Revision one-to-one onto the four file parts. A Version
        /// built from only two parts, such as new Version(5, 2), has Build and Revision of -1,
        /// giving NoahVersion(5, 2, -1, -1, patchVersion).
        /// </summary>
        private static NoahVersion ToNoahVersion(System.Version version, string patchVersion)
        {
            return version == null ? null
                : new NoahVersion(version.Major, version.Minor, version.Build, version.Revision, patchVersion);
        }

        /// <summary>
        /// Reads the properties from the Noah client without a login; the connection is closed again.
        /// </summary>
        internal static NoahProperties Load()
        {
            // The using block disposes the connection even when GetNoahProperties throws. The
            // exception then reaches the caller and no object is returned.
            using (communication root = new communication())
            {
                // The constructor runs inside the using block, so every value is read from the
                // client result before the connection is disposed.
                return new NoahProperties(root.GetNoahProperties());
            }
        }
    }

}
