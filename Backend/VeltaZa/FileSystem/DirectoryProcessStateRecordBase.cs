/*
 * Holds the state of one directory-processing task: the directory being worked on, start and end
 * times, the file and directory last popped, and a directory stack. The copy constructors take any
 * IDirectoryProcessState and copy each field, and one of them can swap in a different stack. The
 * id-based constructor starts a record with only id, directory, stack and status set. Start
 * switches the status to InProcess and expects BeginAtUtc to be assigned beforehand.
 */
using System;
using VeltaZa.FileSystem.Interface;

namespace VeltaZa.FileSystem
{
    class DirectoryProcessStateRecordBase : GuidEntityBase<UserTaskStatus>, IDirectoryProcessState, IGuidModel
    {
        /// <summary>
        /// Both single-argument copy constructors reuse the source's own stack, so the copy and the
        /// source refer to the same stack object.
        /// </summary>
        public DirectoryProcessStateRecordBase(DirectoryProcessStateRecordBase state) :
            this(state, state.DirectoryStack)
        {
        }

        public DirectoryProcessStateRecordBase(IDirectoryProcessState state) :
            this(state, state.DirectoryStack)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="state"></param>
        /// <param name="directoryList"></param>
        public DirectoryProcessStateRecordBase(IDirectoryProcessState state, IDirectoryStack directoryList) :
            base(state, state.Status)
        {
            Id = state.Id;
            Status = state.Status;
            Directory = state.Directory;
            BeginAtUtc = state.BeginAtUtc;
            EndAtUtc = state.EndAtUtc;
            LastPopFile = state.LastPopFile;
            LastPopDirectory = state.LastPopDirectory;
            // A null stack is rejected here, so every record built through this constructor has a
            // stack.
            DirectoryStack = directoryList ?? throw new ArgumentNullException(nameof(DirectoryStack));
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="directory"></param>
        /// <param name="directoryList"></param>
        public DirectoryProcessStateRecordBase(string id, string directory, IDirectoryStack directoryList, UserTaskStatus status) : base(id, status)
        {
            Id = id;
            Directory = directory;
            // Unlike the copy constructor, this one does not null-check the stack, and BeginAtUtc
            // stays at its default until a caller sets it.
            DirectoryStack = directoryList;
        }

        /// <summary>
        /// 当前正在处理的目录
        /// </summary>
        public string Directory { get; set; }

        /// <summary>
        /// 开始处理的起始时间
        /// </summary>
        public DateTime BeginAtUtc { get; set; }

        /// <summary>
        /// 处理完成后的时间
        /// </summary>
        public DateTime? EndAtUtc { get; set; }

        public IFileinformation? LastPopFile { get; set; }

        public string LastPopDirectory { get; set; }

        public IDirectoryStack DirectoryStack { get; set; }

        /// <summary>
        /// 更改状态
        /// </summary>
        public void Start()
        {
            Status = UserTaskStatus.InProcess;
            // Start does not set the time itself; the existing value is passed through
            // RequireNotDefault and assigned back.
            BeginAtUtc = BeginAtUtc.RequireNotDefault(nameof(BeginAtUtc));
        }
    }
}
