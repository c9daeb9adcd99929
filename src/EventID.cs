/// <summary>
/// Event identifiers with implicit values in declaration order, starting at Null (0), then
/// ConfigDataReady (1), and so on. Inserting or reordering a member shifts the value of every later
/// member, which changes what any integer kept for these IDs refers to, so new members are best
/// appended after OnGetSocks.
/// </summary>
public enum EventID
{
	Null,
	
	ConfigDataReady,
	
	PreSceneChange,
	
	CameraAnimation,

	BundleLoadComplete,

	ChangeLanguage,

	LoadSaveComplete,
	
	SomethingChanged,
	
	ShoppingSucceed,
	
	LevelInitComplete,

	BalanceChange,

	DstAbleCubeDst,

	BlockDead,

	DragRelease,

	BlockStepOn,

	BlockLeave,

	StandingCubeAlter,

	LightCubeDiplay,

	LightCubeVisible,

	CurrentSceneComplete,

	LevelHint,

	HourlyChime,
	
	CoinEaten,

	GameStart,

	CameMoveEnd,

	LeaveScene,

	EnterScene,

	IntegralPoint,

	ClientIn,

	ClientExit,

	ClientDisconnect,

	AwaitStart,

	EditorBalance,

	PlayerInGame,

	PlayerExitGame,

	PanelOpened,

	LevelLoadEnd,

	LeavePlatform,

	EnterPlatform,

	JoinPlatform,

	NewPlatform,

	IntegratePlatform,

	FinishPathFinding,

	CurrentBlokInitEnd,

	HitedBlock,

	ResetLevel,

	StartBetaRun,

	ExitBetaRun,

	LevelTypeAlter,

	CusLevelInfoAlter,

	CusLevelCollectAlter,

	EnterDoor,

	ActiveMainScene,

	LevelSkinAlater,

	Ready2ReLogin,

	CountZero,

	ProcessCurLevel,

	ApplicationPause,

	PlayerCharacterAlater,

	OnGetSocks
}
