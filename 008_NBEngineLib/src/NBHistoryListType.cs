/*
 * Each value is a distinct bit, so values combine with bitwise OR; eNBListDriveBackup |
 * eNBListFileBackup is 6.
 */
namespace NBEngineLib
{
	public enum NBHistoryListType
	{
		eNBListNone = 0,
		eNBListDatabase = 1,
		eNBListDriveBackup = 2,
		eNBListFileBackup = 4,
		eNBListSync = 8,
		eNBListJob = 16,
		eNBLocalBackups = 32,
		eNBCacheData = 64,
		eNBOneClickBackups = 128,
		eNBOnlineBackups = 256
	}
}
