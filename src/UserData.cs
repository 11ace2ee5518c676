/*
 * Holds the player's persistent state in four JSON sections (restore, game, record and setting),
 * each saved through SecurityPlayerPrefs under its own key with a version number. Init must run
 * first: Load reads or rebuilds each section, ResetForTest overrides them on one identified
 * device, and CheckDatas repairs equipment slots, picks a language and checks the currency totals.
 * Every mutator changes the in-memory data and then calls Save. Save flattens all sections into a
 * '|'-separated key/value string and writes each pair. _restoreData keeps running currency totals
 * that survive a game-data version reset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// <summary>
// ユーザデータ.
// </summary>
public class UserData
{
    /// <summary>
    /// Set only in Load, when game data of an older version is rebuilt from restore data with the
    /// bonus added.
    /// </summary>
    public bool _isGameDataReset; // ゲームデータがリセットされているか.
    /// <summary>
    /// These bonuses are added to the restored totals on that rebuild; for example, restored gold
    /// of 1200 becomes 6200.
    /// </summary>
    public const int _gameDataResetBonusGold = 5000;
    public const int _gameDataResetBonusGem = 1000;

    /// <summary>
    /// True only when ResetForTest matches the device identifier.
    /// </summary>
    public bool _isTest; // テスト端末フラグ.

    public bool _isMobileScreenShotMode; // モバイル用スクショモードフラグ.

    /// <summary>
    /// Each key names both a SecurityPlayerPrefs entry and a key field in the save stream, so none
    /// may contain the '|' separator.
    /// </summary>
    const string Key_Version = "Version";
    const string Key_BundleVersionCode = "BundleVersionCode";
    const string Key_RestoreDataVer = "RestoreDataVer";
    const string Key_RestoreData = "RestoreData";
    const string Key_GameDataVer = "GameDataVer";
    const string Key_GameData = "GameData";
    const string Key_RecordDataVer = "RecordDataVer";
    const string Key_RecordData = "RecordData";
    const string Key_SettingDataVer = "SettingDataVer";
    const string Key_SettingData = "SettingData";

    // 復元用データ.
    [System.Serializable]
    private class RestoreData
    {
        /// <summary>
        /// Earnings, gem-to-gold conversion and BuySpItem spending change these totals; other
        /// spending does not. So they equal the current game currency plus what was spent on
        /// skills, items and slots, which CheckDatas verifies.
        /// </summary>
        public int gold;
        public int gem;
    }
    /// <summary>
    /// Load asserts that the stored restore version equals this value when game data exists.
    /// </summary>
    const int kRestoreDataVer = 1;
    private RestoreData _restoreData;

    // ゲーム進行データ.
    // 復元用データから計算できる内容や復元に不要な内容.
    [System.Serializable]
    public class SkillData
    {
        public int id;
        /// <summary>
        /// Number of level-ups bought; GetSkillLv adds it to Balancing._initialSkillLv.
        /// </summary>
        public int buyCnt;
    }
    [System.Serializable]
    public class EqItemData
    {
        /// <summary>
        /// Holds the EqItemId name from ToString; it is parsed back with EqItem.ConvertToEqItemId.
        /// </summary>
        public string id = string.Empty;
        public int buyCnt;
    }
    [System.Serializable]
    public class HeroData
    {
        /// <summary>
        /// Slot count; eqItemSlotItemIdList is kept at this length, and empty slots hold the name
        /// of EqItemId.Invalid.
        /// </summary>
        public int eqItemSlotBuyCnt;
        public List<SkillData> skillDataList = new List<SkillData>();
        public List<EqItemData> eqItemDataList = new List<EqItemData>();
        public List<string> eqItemSlotItemIdList = new List<string>();
    }
    [System.Serializable]
    public class PreUpgItemData
    {
        public string id = string.Empty;
        /// <summary>
        /// The item counts as expired once Util.GetUnixTime_UtcNow reaches this value.
        /// </summary>
        public int endUnixTime; // 有効期限(エポック秒).
    }
    [System.Serializable]
    private class GameData
    {
        public int gold;
        public int gem;
        public int freeGoldGetUnixTime; // 最後のお金もらった時間.
        public int seeAdsGemGetUnixTime; // 最後に 宝石 もらった時間.
        public HeroData hero2Data = new HeroData();
        public List<PreUpgItemData> preUpgItemDataList = new List<PreUpgItemData>();
    }
    /// <summary>
    /// When the stored game data has a lower version than this, Load discards it and rebuilds it
    /// from restore data plus the reset bonus.
    /// </summary>
    const int kGameDataVer = 5;
    private GameData _gameData;

    // 攻略記録データ.
    [System.Serializable]
    public class HeroRecordData
    {
        // 攻略進行状況.
        public int tryingStageNo; // 挑戦中のステージ (1 start).
        public int tryingStageClearPhaseNo; // 挑戦中のステージのフェーズクリア数 (1 start, 最大4).
    }
    [System.Serializable]
    public class MonsterClearData
    {
        public string id = string.Empty; // キャラID
        public int lv; // 何回目のクリアか.
    }
    [System.Serializable]
    private class RecordData
    {
        public int infiniteStageClearPhaseNo; // フェーズクリア数 (1 start, 最大30).
        public HeroRecordData hero2RecordData = new HeroRecordData();
        public List<MonsterClearData> monsterClearDataList = new List<MonsterClearData>();
    }
    /// <summary>
    /// A stored record or setting section with a different version is not migrated; Load replaces
    /// it with a default section.
    /// </summary>
    const int kRecordDataVer = 3;
    private RecordData _recordData;

    // 設定データ.
    [System.Serializable]
    private class SettingData
    {
        public string languageCode = string.Empty;
    }
    const int kSettingDataVer = 1;
    private SettingData _settingData;

    // データ区切り記号.
    const char kDataSeparator = '|';

    // <summary>
    // 初期化.
    // </summary>
    public void Init()
    {
        // Order matters: ResetForTest replaces the sections Load produced, and CheckDatas works on
        // the final data (slot count, language, totals).
        Load();
        ResetForTest();
        CheckDatas();
    }

    // <summary>
    // ロードする.
    // </summary>
    private void Load()
    {
        // ゲームデータ.
        {
            // Missing keys read back as -1.
            int gameDataVer = SecurityPlayerPrefs.GetInt( Key_GameDataVer, -1 );
            int bundleVersionCode = SecurityPlayerPrefs.GetInt( Key_BundleVersionCode, -1 );
            // With no stored game data, or a stored bundle version code below 12, both sections
            // start over from the initial supply of gold and gems.
            if ( gameDataVer == -1 ||
                 bundleVersionCode < 12 ) {
                // ゲームデータが存在しないので初期化.
                _restoreData = new RestoreData();
                _restoreData.gold = Balancing.kInitialSupplyGold;
                _restoreData.gem = Balancing.kInitialSupplyGem;
                _gameData = new GameData();
                _gameData.gold = _restoreData.gold;
                _gameData.gem = _restoreData.gem;
            }
            else {
                // ゲームデータは存在する.
                int restoreDataVer = SecurityPlayerPrefs.GetInt( Key_RestoreDataVer, -1 );
                string restoreDataJson = SecurityPlayerPrefs.GetString( Key_RestoreData, string.Empty );
                Util.Assert( restoreDataVer == kRestoreDataVer && restoreDataJson.Length > 0 );
                _restoreData = JsonUtility.FromJson<RestoreData>( restoreDataJson );

                // At the current version, the game section comes from its own key; restore data is
                // still loaded so that later earnings keep adding to it.
                if ( gameDataVer == kGameDataVer ) {
                    // 最新バージョンのゲームデータが保存されているのでここからロードしていく.
                    string gameDataJson = SecurityPlayerPrefs.GetString( Key_GameData, string.Empty );
                    _gameData = JsonUtility.FromJson<GameData>( gameDataJson );
                }
                else if ( _restoreData != null ) {
                    // 保存されているゲームデータは最新バージョンではなかった. 復元データが生きていればこれを使って初期化.
                    Util.Assert( gameDataVer < kGameDataVer );
                    // The older game section is dropped, so bought skills, items, slots and timers
                    // reset. Because the restore totals include currency spent on those, that
                    // currency returns to the player along with the bonus.
                    _restoreData.gold += _gameDataResetBonusGold;
                    _restoreData.gem += _gameDataResetBonusGem;
                    _gameData = new GameData();
                    _gameData.gold = _restoreData.gold;
                    _gameData.gem = _restoreData.gem;
                    _isGameDataReset = true;
                }
                else {
                    Util.Assert( false );
                }
            }
        }

        // 遭遇記録データ.
        {
            int recordDataVer = SecurityPlayerPrefs.GetInt( Key_RecordDataVer, -1 );
            if ( recordDataVer == kRecordDataVer ) {
                string recordDataJson = SecurityPlayerPrefs.GetString( Key_RecordData, string.Empty );
                _recordData = JsonUtility.FromJson<RecordData>( recordDataJson );
            }
            else {
                // A missing key (-1) or an older version gives an empty section; a newer version
                // trips the assertion but still gets an empty section.
                Util.Assert( recordDataVer < kRecordDataVer );
                _recordData = new RecordData();
            }
        }

        // 設定データ.
        {
            int settingDataVer = SecurityPlayerPrefs.GetInt( Key_SettingDataVer, -1 );
            if ( settingDataVer == kSettingDataVer ) {
                string settingDataJson = SecurityPlayerPrefs.GetString( Key_SettingData, string.Empty );
                _settingData = JsonUtility.FromJson<SettingData>( settingDataJson );
            }
            else {
                Util.Assert( settingDataVer < kSettingDataVer );
                _settingData = new SettingData();
            }
        }

        // If any section is still null here, it is replaced with an empty one so later methods can
        // read it without null checks.
        if ( _restoreData == null || _gameData == null ) {
            Util.Assert( false );
            _restoreData = new RestoreData();
            _gameData = new GameData();
        }
        if ( _recordData == null ) {
            Util.Assert( false );
            _recordData = new RecordData();
        }
        if ( _settingData == null ) {
            Util.Assert( false );
            _settingData = new SettingData();
        }
    }

    // <summary>
    // テスト用にリセットする.
    // </summary>
    private void ResetForTest()
    {
        // デバイスを識別する.
        bool isResetTargetDevice = false;
        // Only a device whose unique identifier equals this fixed value gets the test data; every
        // other device just clears _isTest and keeps what Load produced.
        if ( SystemInfo.deviceUniqueIdentifier == "bfb912352d9b6385b936ee47407e465f") { // iPhone6s.
            isResetTargetDevice = true;
        }
        if ( isResetTargetDevice == false ) {
            _isTest = false;
            return;
        }

        // 復元データ.
        {
            // The test data sets large balances and starts the infinite stage with 100 cleared
            // phases.
            _restoreData = new RestoreData();
            _restoreData.gold = 99999999;
            _restoreData.gem = 99999999;
        }

        // ゲーム進行データ.
        {
            _gameData = new GameData();
            _gameData.gold = _restoreData.gold;
            _gameData.gem = _restoreData.gold;
        }

        // 遭遇記録データ.
        {
            _recordData = new RecordData();
            _recordData.hero2RecordData.tryingStageNo = Const.INFINITY_STAGE_NO;
            _recordData.hero2RecordData.tryingStageClearPhaseNo = 0;
            _recordData.infiniteStageClearPhaseNo = 100;
        }

        // 設定データ.
        {
            // The rest of the loaded setting section is kept; only the language is forced.
            _settingData.languageCode = "en"; // kr / en
            if ( SystemInfo.deviceType == DeviceType.Handheld ) {
            }
        }

        _isTest = true;
    }

    // <summary>
    // データを確認する.
    // </summary>
    private void CheckDatas()
    {
        // ゲーム進行データ.
        {
            // 不正な装備アイテムスロットを補正.
            for ( int slotIdx = 0; slotIdx < _gameData.hero2Data.eqItemSlotItemIdList.Count; slotIdx++ ) {
                // A slot naming an item that is not in Temp._itemSelectAvailableItemIdList is
                // emptied; Invalid entries stay. Repairs here are not saved until the next call
                // that saves.
                EqItemId itemId = EqItem.ConvertToEqItemId( _gameData.hero2Data.eqItemSlotItemIdList[ slotIdx ] );
                if ( itemId != EqItemId.Invalid &&
                     Temp._itemSelectAvailableItemIdList.Contains( itemId ) == false ) {
                    _gameData.hero2Data.eqItemSlotItemIdList[ slotIdx ] = EqItemId.Invalid.ToString();
                }
            }

            // 装備アイテムスロットが足りないところを無効値で埋める.
            for ( int slotIdx = _gameData.hero2Data.eqItemSlotItemIdList.Count; slotIdx < GetEqItemSlotCnt(); slotIdx++ ) {
                // Pads the list up to eqItemSlotBuyCnt; a list longer than the count is not
                // trimmed, and the assertion below then fails.
                _gameData.hero2Data.eqItemSlotItemIdList.Add( EqItemId.Invalid.ToString() );
            }

            Util.Assert( _gameData.hero2Data.eqItemSlotItemIdList.Count == GetEqItemSlotCnt() );
        }

        // 設定データ.
        {
            // 言語設定が存在しない場合は端末の言語に設定する.
            if ( _settingData.languageCode.Length == 0 ) {
                // A Korean system language gives "kr"; every other language gives "en".
                _settingData.languageCode = ( Application.systemLanguage == SystemLanguage.Korean ) ? "kr" : "en";
            }
        }

        // データの整合性を確認.
        {
            // Rebuilds what the restore totals should be: the current balances plus the cost of
            // everything bought with currency that did not reduce them.
            int propertyGold = _gameData.gold;
            int propertyGem = _gameData.gem;

            // スキルの回復情報が変更されている可能性もあるので間違っていてもここではアサートしない.
            for ( int skillDataCnt = 0; skillDataCnt < _gameData.hero2Data.skillDataList.Count; skillDataCnt++ ) {
                // For a skill with buyCnt 3, skillLv is 4 and lv runs 1 to 3, adding the gem cost
                // of each of those three level-ups.
                for ( int skillLv = 1 + _gameData.hero2Data.skillDataList[ skillDataCnt ].buyCnt, lv = 1; lv < skillLv; lv++ ) {
                    propertyGem += Price.GetSkillLvUpCostGem( lv );
                }
            }

            // 装備アイテムも変更される可能性あるので間違っていてもここではアサートしない.
            for ( int itemDataCnt = 0; itemDataCnt < _gameData.hero2Data.eqItemDataList.Count; itemDataCnt++ ) {
                EqItemData itemData = _gameData.hero2Data.eqItemDataList[ itemDataCnt ];
                EqItemId itemId = EqItem.ConvertToEqItemId( itemData.id );
                // Each expansion is charged at the cost type and amount for its own buy index, so
                // one item can add to both gold and gem.
                for ( int buyCnt = 0; buyCnt < itemData.buyCnt; buyCnt++ ) {
                    switch ( Price.GetEqItemExpandCostType( itemId, buyCnt ) ) {
                    case Price.CostType.Gold:
                        propertyGold += Price.GetEqItemExpandCost( itemId, buyCnt );
                        break;
                    case Price.CostType.Gem:
                        propertyGem += Price.GetEqItemExpandCost( itemId, buyCnt );
                        break;
                    default: Util.Assert( false ); break;
                    }
                }
            }

            // Every bought slot, index 0 to count-1, adds its gem price.
            for ( int slotIdx = 0; slotIdx < GetEqItemSlotCnt(); slotIdx++ ) {
                propertyGem += Price.GetNextEqItemSlotCostGem( slotIdx );
            }

            Debug.Log( string.Format( "propertyGold({0}) propertyGem({1})", propertyGold, propertyGem ) );

            // A mismatch is only asserted and logged; neither total is corrected.
            Util.Assert( _restoreData.gold == propertyGold );
            Util.Assert( _restoreData.gem == propertyGem );
        }
    }

    // <summary>
    // 保存する.
    // </summary>
    public void Save()
    {
        // Builds the stream, writes it and logs the same string.
        string saveData = UserDataToStream();
        Save( saveData );
        Debug.Log( saveData );
    }

    // <summary>
    // ユーザデータを文字列にする.
    // </summary>
    public string UserDataToStream()
    {
        List<KeyDataPair> keyDataPairList = new List<KeyDataPair>();
        // These two values are written on every save; Load compares the stored bundle version code
        // against 12.
        keyDataPairList.Add( new KeyDataPair( Key_Version, "0.902" ) );
        keyDataPairList.Add( new KeyDataPair( Key_BundleVersionCode, 23.ToString() ) );
        keyDataPairList.Add( new KeyDataPair( Key_RestoreDataVer, kRestoreDataVer.ToString() ) );
        keyDataPairList.Add( new KeyDataPair( Key_RestoreData, JsonUtility.ToJson( _restoreData ) ) );
        keyDataPairList.Add( new KeyDataPair( Key_GameDataVer, kGameDataVer.ToString() ) );
        keyDataPairList.Add( new KeyDataPair( Key_GameData, JsonUtility.ToJson( _gameData ) ) );
        keyDataPairList.Add( new KeyDataPair( Key_RecordDataVer, kRecordDataVer.ToString() ) );
        keyDataPairList.Add( new KeyDataPair( Key_RecordData, JsonUtility.ToJson( _recordData ) ) );
        keyDataPairList.Add( new KeyDataPair( Key_SettingDataVer, kSettingDataVer.ToString() ) );
        keyDataPairList.Add( new KeyDataPair( Key_SettingData, JsonUtility.ToJson( _settingData ) ) );

        // A '|' inside any key or JSON text would shift every later pair when the string is split,
        // so each key and value is checked, along with non-empty content.
        for ( int pairCnt = 0; pairCnt < keyDataPairList.Count; pairCnt++ ) {
            Util.Assert( keyDataPairList[ pairCnt ]._key.Length > 0 &&
                         keyDataPairList[ pairCnt ]._key.IndexOf( kDataSeparator ) == -1 );
            Util.Assert( keyDataPairList[ pairCnt ]._data.Length > 0 &&
                         keyDataPairList[ pairCnt ]._data.IndexOf( kDataSeparator ) == -1 );
        }

        // The result reads key|data|key|data…; ten pairs give twenty fields, an even count.
        string saveData = string.Empty;
        for ( int pairCnt = 0; pairCnt < keyDataPairList.Count; pairCnt++ ) {
            if ( pairCnt > 0 ) {
                saveData += kDataSeparator;
            }
            saveData += keyDataPairList[ pairCnt ]._key;
            saveData += kDataSeparator;
            saveData += keyDataPairList[ pairCnt ]._data;
        }

        Util.Assert( ( saveData.Split( kDataSeparator ).Length % 2 ) == 0 );

        return saveData;
    }
    private class KeyDataPair
    {
        public string _key = string.Empty;
        public string _data = string.Empty;
        public KeyDataPair( string k, string d )
        {
            _key = k;
            _data = d;
        }
    }

    // <summary>
    // 指定の文字列のユーザデータを保存する.
    // </summary>
    public void Save( string userDataStream )
    {
        // Splits on '|' and writes the fields as key/data pairs in order, so any stream from
        // UserDataToStream can be written back. A single SecurityPlayerPrefs.Save call at the end
        // covers the whole batch.
        string[] values = userDataStream.Split( kDataSeparator );
        Util.Assert( ( values.Length % 2 ) == 0 );
        int valueCnt = 0;
        while ( valueCnt < values.Length ) {
            string key = values[ valueCnt++ ];
            string data = values[ valueCnt++ ];
            Util.Assert( key.Length > 0 );
            Util.Assert( data.Length > 0 );
            SecurityPlayerPrefs.SetString( key, data );
        }

        SecurityPlayerPrefs.Save();
    }

    // <summary>
    // 現在のお金を取得する.
    // </summary>
    public int GetCurGold()
    {
        return _gameData.gold;
    }

    // <summary>
    // お金を足す.
    // </summary>
    public void AddGold( int addAmount )
    {
        // Earnings raise both the game balance and the restore total.
        _gameData.gold += addAmount;
        _restoreData.gold += addAmount;

        Save();
    }

    // <summary>
    // お金を消費する.
    // </summary>
    public enum ConsumeGoldType
    {
        ItemUpgrade,
        BuySpItem,
    }
    public void ConsumeGold( int consumeAmount, ConsumeGoldType consumeGoldType )
    {
        // Only BuySpItem lowers restore gold. For example, with both totals at 1000, spending 300
        // on ItemUpgrade leaves the game balance at 700 and the restore total at 1000, and
        // CheckDatas adds the 300 back from item data.
        _gameData.gold -= consumeAmount;

        switch ( consumeGoldType ) {
        case ConsumeGoldType.ItemUpgrade: break;
        case ConsumeGoldType.BuySpItem: _restoreData.gold -= consumeAmount; break;
        default: Util.Assert( false ); break;
        }

        Save();
    }

    // <summary>
    // 現在の宝石を取得する.
    // </summary>
    public int GetCurGem()
    {
        return _gameData.gem;
    }

    // <summary>
    // 宝石を足す.
    // </summary>
    public void AddGem( int addAmount )
    {
        _gameData.gem += addAmount;
        _restoreData.gem += addAmount;

        Save();
    }

    // <summary>
    // 宝石を消費する.
    // </summary>
    public enum ConsumeGemType
    {
        SkillLvUp,
        ItemUpgrade,
        BuyItemSlot,
        BuySpItem,
    }
    public void ConsumeGem( int consumeAmount, ConsumeGemType consumeGemType )
    {
        // The same rule applies to gems: SkillLvUp, ItemUpgrade and BuyItemSlot spending is
        // rebuilt by CheckDatas from skill, item and slot data, so only BuySpItem lowers the
        // restore total.
        _gameData.gem -= consumeAmount;

        switch ( consumeGemType ) {
        case ConsumeGemType.SkillLvUp: break;
        case ConsumeGemType.ItemUpgrade: break;
        case ConsumeGemType.BuyItemSlot: break;
        case ConsumeGemType.BuySpItem: _restoreData.gem -= consumeAmount; break;
        default: Util.Assert( false ); break;
        }

        Save();
    }

    // <summary>
    // 宝石をお金に換える.
    // </summary>
    public void GemToGold( int consumeGemAmount, int addGoldAmount )
    {
        // Conversion changes both balances and both restore totals by the same amounts.
        _gameData.gem -= consumeGemAmount;
        _restoreData.gem -= consumeGemAmount;
        _gameData.gold += addGoldAmount;
        _restoreData.gold += addGoldAmount;

        Save();
    }

    // <summary>
    // 最後に お金 もらった時間 取得/保存.
    // </summary>
    public int _freeGoldGetUnixTime
    {
        get {
            return _gameData.freeGoldGetUnixTime;
        }
        // Each assignment saves at once.
        set {
            _gameData.freeGoldGetUnixTime = value;
            Save();
        }
    }

    // <summary>
    // 最後に 宝石 もらった時間 取得/保存.
    // </summary>
    public int _seeAdsGemGetUnixTime
    {
        get {
            return _gameData.seeAdsGemGetUnixTime;
        }
        set {
            _gameData.seeAdsGemGetUnixTime = value;
            Save();
        }
    }

    // <summary>
    // 現在のスキルレベルを取得する.
    // </summary>
    public int GetSkillLv( int skillId )
    {
        // A skill with no entry is at the initial level; otherwise the first entry with a matching
        // id decides the level.
        int lv = Balancing._initialSkillLv;
        for ( int skillDataCnt = 0; skillDataCnt < _gameData.hero2Data.skillDataList.Count; skillDataCnt++ ) {
            if ( _gameData.hero2Data.skillDataList[ skillDataCnt ].id == skillId ) {
                lv += _gameData.hero2Data.skillDataList[ skillDataCnt ].buyCnt;
                break;
            }
        }
        return lv;
    }

    // <summary>
    // スキルレベルを足す.
    // </summary>
    public void AddSkillLv( int skillId )
    {
        // 既に存在するデータの情報を更新するケース.
        SkillData saveTargetSkillData = null;
        // Finds the entry or creates one, then adds exactly one bought level per call.
        for ( int skillDataCnt = 0; skillDataCnt < _gameData.hero2Data.skillDataList.Count; skillDataCnt++ ) {
            if ( _gameData.hero2Data.skillDataList[ skillDataCnt ].id == skillId ) {
                saveTargetSkillData = _gameData.hero2Data.skillDataList[ skillDataCnt ];
                break;
            }
        }

        // 新規にデータ作成するケース.
        if ( saveTargetSkillData == null ) {
            saveTargetSkillData = new SkillData();
            saveTargetSkillData.id = skillId;
            _gameData.hero2Data.skillDataList.Add( saveTargetSkillData );
        }

        // 情報を更新.
        saveTargetSkillData.buyCnt++;

        Save();
    }

    // <summary>
    // 装備アイテムスロット数を取得する.
    // </summary>
    public int GetEqItemSlotCnt()
    {
        // The slot count is the number of slots bought, starting from 0.
        return _gameData.hero2Data.eqItemSlotBuyCnt;
    }

    // <summary>
    // 装備アイテムスロットを増やす
    // </summary>
    public void AddEqItemSlot()
    {
        _gameData.hero2Data.eqItemSlotBuyCnt++;
        // Appends an empty slot so the list length keeps matching the count; this method spends no
        // gems.
        _gameData.hero2Data.eqItemSlotItemIdList.Add( EqItemId.Invalid.ToString() );

        Util.Assert( _gameData.hero2Data.eqItemSlotItemIdList.Count == GetEqItemSlotCnt() );

        Save();
    }

    // <summary>
    // 装備アイテムスロット の指定インデックスのアイテムID取得.
    // </summary>
    public EqItemId GetEqItemSlotItemId( int slotIdx )
    {
        // An index at or beyond the list length asserts and reports an empty slot.
        if ( slotIdx < _gameData.hero2Data.eqItemSlotItemIdList.Count ) {
            return EqItem.ConvertToEqItemId( _gameData.hero2Data.eqItemSlotItemIdList[ slotIdx ] );
        }
        else {
            Util.Assert( false );
            return EqItemId.Invalid;
        }
    }

    // <summary>
    // 装備アイテムスロット の指定インデックスにアイテムを設定する.
    // </summary>
    public void SetEqItemSlotItemId( int slotIdx, EqItemId itemId )
    {
        // An index out of range asserts and nothing is saved.
        if ( slotIdx < _gameData.hero2Data.eqItemSlotItemIdList.Count ) {
            _gameData.hero2Data.eqItemSlotItemIdList[ slotIdx ] = itemId.ToString();
            Save();
        }
        else {
            Util.Assert( false );
        }
    }

    // <summary>
    // 装備アイテムスロットの中に指定のアイテムが存在するかどうか取得.
    // </summary>
    public bool ContainsInEqItemSlots( EqItemId itemId )
    {
        // Checking for EqItemId.Invalid returns true if any slot is empty.
        for ( int slotIdx = 0; slotIdx < GetEqItemSlotCnt(); slotIdx++ ) {
            if ( GetEqItemSlotItemId( slotIdx ) == itemId ) {
                return true;
            }
        }
        return false;
    }

    // <summary>
    // 現在のアイテム数を取得する.
    // </summary>
    public int GetEqItemCnt( EqItemId itemId )
    {
        int expandCnt = GetEqItemExpandCnt( itemId );
        // The current count is the initial count plus the bought expansions.
        return Balancing.kInitialEqItemCnt + expandCnt;
    }

    // <summary>
    // 現在のアイテム拡張数を取得する.
    // </summary>
    public int GetEqItemExpandCnt( EqItemId itemId )
    {
        for ( int itemDataCnt = 0; itemDataCnt < _gameData.hero2Data.eqItemDataList.Count; itemDataCnt++ ) {
            EqItemData itemData = _gameData.hero2Data.eqItemDataList[ itemDataCnt ];
            // Entries match by enum name, and the first match wins.
            if ( itemData.id == itemId.ToString() ) {
                return itemData.buyCnt;
            }
        }

        return 0;
    }

    // <summary>
    // アイテム拡張数を設定する.
    // </summary>
    public void SetEqItemExpandCnt( EqItemId itemId, int newUpgradeCnt )
    {
        // 既に存在するデータの情報を更新するケース.
        bool isNew = true;
        // Every matching entry is updated, since the loop does not stop at the first, and setting
        // the count it already has asserts.
        for ( int itemDataCnt = 0; itemDataCnt < _gameData.hero2Data.eqItemDataList.Count; itemDataCnt++ ) {
            EqItemData itemData = _gameData.hero2Data.eqItemDataList[ itemDataCnt ];
            if ( itemData.id == itemId.ToString() ) {
                Util.Assert( itemData.buyCnt != newUpgradeCnt );
                itemData.buyCnt = newUpgradeCnt;
                isNew = false;
            }
        }

        // 新規にデータ作成するケース.
        if ( isNew ) {
            EqItemData itemData = new EqItemData();
            itemData.id = itemId.ToString();
            itemData.buyCnt = newUpgradeCnt;
            _gameData.hero2Data.eqItemDataList.Add( itemData );
        }

        Save();
    }

    // <summary>
    // 使用可能になっているアイテムを追加する.
    // </summary>
    public void AddPreUpgItem( UpgItemId spItemId, int endUnixTime )
    {
        // 既に存在するデータの情報を更新するケース.
        bool isExist = false;
        // An existing entry is expected never to occur; if it does, its end time is overwritten
        // instead of adding a duplicate.
        for ( int spItemDataCnt = 0; spItemDataCnt < _gameData.preUpgItemDataList.Count; spItemDataCnt++ ) {
            PreUpgItemData spItemData = _gameData.preUpgItemDataList[ spItemDataCnt ];
            if ( spItemData.id == spItemId.ToString() ) {
                Util.Assert( false ); // 現状はあり得ないケース.
                spItemData.endUnixTime = endUnixTime;
                isExist = true;
            }
        }

        // 新規にデータ作成するケース.
        if ( isExist == false ) {
            PreUpgItemData spItemData = new PreUpgItemData();
            spItemData.id = spItemId.ToString();
            spItemData.endUnixTime = endUnixTime;
            _gameData.preUpgItemDataList.Add( spItemData );
            isExist = true;
        }

        Save();
    }

    // <summary>
    // 使用可能になっているアイテムIDリストを取得する.
    // </summary>
    public List<UpgItemId> GetPreUpgItemIdList()
    {
        List<UpgItemId> spItemIdList = new List<UpgItemId>();
        for ( int spItemDataCnt = 0; spItemDataCnt < _gameData.preUpgItemDataList.Count; spItemDataCnt++ ) {
            // Expired entries are still listed until ClearExpiredPreUpgItems removes them.
            spItemIdList.Add( UpgItemUtil.ConvertToUpgItemId( _gameData.preUpgItemDataList[ spItemDataCnt ].id ) );
        }
        return spItemIdList;
    }

    // <summary>
    // 使用可能になっている指定のアイテムの残りの使用可能秒数を取得する.
    // </summary>
    public int GetPreUpgItemRemainedSec( UpgItemId spItemId )
    {
        // Returns 0 when the item has no entry; for example, an end time of 1000 gives 60 at time
        // 940 and 0 at time 1010.
        int remainedSec = 0;
        for ( int spItemDataCnt = 0; spItemDataCnt < _gameData.preUpgItemDataList.Count; spItemDataCnt++ ) {
            if ( _gameData.preUpgItemDataList[ spItemDataCnt ].id == spItemId.ToString() ) {
                int curUnixTime = Util.GetUnixTime_UtcNow();
                remainedSec = Mathf.Max( _gameData.preUpgItemDataList[ spItemDataCnt ].endUnixTime - curUnixTime, 0 ); // 負数にはしない.
                break;
            }
        }
        return remainedSec;
    }

    // <summary>
    // 期限切れのアイテムを破棄する.
    // </summary>
    public void ClearExpiredPreUpgItems()
    {
        int curUnixTime = Util.GetUnixTime_UtcNow();
        // Iterating backward keeps RemoveAt from shifting entries that have not been checked yet;
        // it saves even if nothing is removed.
        for ( int spItemDataCnt = _gameData.preUpgItemDataList.Count - 1; spItemDataCnt >= 0; spItemDataCnt-- ) {
            if ( curUnixTime >= _gameData.preUpgItemDataList[ spItemDataCnt ].endUnixTime ) {
                _gameData.preUpgItemDataList.RemoveAt( spItemDataCnt );
            }
        }

        Save();
    }

    // <summary>
    // 攻略進行状況.
    // </summary>

    // <summary>
    // クリア済のメインストーリーSTAGE番号取得.
    // </summary>
    public int GetClearStageNo()
    {
        // A fresh RecordData has tryingStageNo 0, which gives -1 here; with stage 4 being tried,
        // it gives 3.
        int clearStageNo = _recordData.hero2RecordData.tryingStageNo - 1;
        return clearStageNo;
    }

    // <summary>
    // 挑戦中のメインストーリーSTAGE番号とフェーズ番号取得.
    // </summary>
    public void GetTryingStageData( out int tryingStageNo, out int tryingStageClearPhaseNo )
    {
        tryingStageNo = _recordData.hero2RecordData.tryingStageNo;
        // Stages before the infinite stage use their per-stage phase count; the infinite stage
        // uses its own counter and expects the per-stage one to be 0.
        if ( tryingStageNo < Const.INFINITY_STAGE_NO ) {
            tryingStageClearPhaseNo = _recordData.hero2RecordData.tryingStageClearPhaseNo;
        }
        else {
            Util.Assert( tryingStageNo == Const.INFINITY_STAGE_NO );
            Util.Assert( _recordData.hero2RecordData.tryingStageClearPhaseNo == 0 );
            tryingStageClearPhaseNo = _recordData.infiniteStageClearPhaseNo;
        }
    }

    // <summary>
    // メインストーリーのステージクリア.
    // </summary>
    public void SetNewClearStageNo( int newClearStageNo )
    {
        Util.Assert( newClearStageNo == _recordData.hero2RecordData.tryingStageNo );
        Util.Assert( newClearStageNo < Const.INFINITY_STAGE_NO );
        // Clearing stage 3 moves the attempt to stage 4 with no phases cleared, and clearing the
        // stage just before Const.INFINITY_STAGE_NO moves it into the infinite stage.
        _recordData.hero2RecordData.tryingStageNo = newClearStageNo + 1;
        _recordData.hero2RecordData.tryingStageClearPhaseNo = 0;

        Save();
    }

    // <summary>
    // 無限回廊フェーズクリアデータ.
    // </summary>
    public void SetNewClearPhaseNo( int tryingStageNo, int newClearPhaseNo )
    {
        Util.Assert( tryingStageNo == _recordData.hero2RecordData.tryingStageNo );
        // The phase count must rise strictly, and goes to the counter that GetTryingStageData
        // reads for this stage.
        if ( tryingStageNo < Const.INFINITY_STAGE_NO ) {
            Util.Assert( newClearPhaseNo > _recordData.hero2RecordData.tryingStageClearPhaseNo );
            _recordData.hero2RecordData.tryingStageClearPhaseNo = newClearPhaseNo;
        }
        else {
            Util.Assert( tryingStageNo == Const.INFINITY_STAGE_NO );
            Util.Assert( newClearPhaseNo > _recordData.infiniteStageClearPhaseNo );
            _recordData.infiniteStageClearPhaseNo = newClearPhaseNo;
        }

        Save();
    }

    // <summary>
    // 遭遇記録：モンスター.
    // </summary>
    public List<MonsterClearData> GetMonsterClearDataList()
    {
        // Returns the stored list itself, not a copy, so changes to it are written by the next
        // Save.
        return _recordData.monsterClearDataList;
    }

    // <summary>
    // モンスターの、指定のモンスターキャラのクリア済Lv 取得.
    // </summary>
    public int GetMonsterClearLv( string monsterCharId )
    {
        for ( int clearDataCnt = 0; clearDataCnt < _recordData.monsterClearDataList.Count; clearDataCnt++ ) {
            if ( _recordData.monsterClearDataList[ clearDataCnt ].id == monsterCharId ) {
                return _recordData.monsterClearDataList[ clearDataCnt ].lv;
            }
        }
        // 0 means this monster has no clear recorded.
        return 0;
    }

    // <summary>
    // モンスターの、指定のモンスターキャラのクリアデータ登録.
    // </summary>
    public void SetMonsterNewClearLv( string monsterCharId, int newClearLv )
    {
        // The new level must exceed the stored one; a monster with no entry counts as 0, so any
        // positive level is accepted.
        Util.Assert( newClearLv > GetMonsterClearLv( monsterCharId ) );

        // 既に存在するデータの情報を更新するケース.
        MonsterClearData saveData = null;
        for ( int clearDataCnt = 0; clearDataCnt < _recordData.monsterClearDataList.Count; clearDataCnt++ ) {
            if ( _recordData.monsterClearDataList[ clearDataCnt ].id == monsterCharId ) {
                saveData = _recordData.monsterClearDataList[ clearDataCnt ];
                break;
            }
        }

        // 新規にデータ作成するケース.
        if ( saveData == null ) {
            saveData = new MonsterClearData();
            saveData.id = monsterCharId;
            _recordData.monsterClearDataList.Add( saveData );
        }

        // 情報を更新.
        saveData.lv = newClearLv;

        Save();
    }

    // <summary>
    // 言語コード取得/保存.
    // </summary>
    public string _languageCode
    {
        get {
            return _settingData.languageCode;
        }
        set {
            // The new code is saved at once; DrasaFenStr reads it to pick the str_ and fontsize_
            // columns.
            _settingData.languageCode = value;
            Save();
        }
    }
}
