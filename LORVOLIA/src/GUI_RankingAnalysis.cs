/*
 * Shows a post-match result panel with a motivational message, the medal earned and the text for
 * what the next medal needs. SetData fills the labels and medal texture from the match result and
 * the mode metadata, then activates the panel, which Start keeps hidden until then. For arcade
 * matches it instead requests the mode's icon texture from AssetManager, and changeAsset puts that
 * texture into the medal display when it arrives. GetNextBetterRequirementsLV chooses the
 * localization key and the formatted target for the next medal tier.
 */
using LORVOLIA.GameIndependent.Shared.Lang;
using QRCModuleInterface;
using UnityEngine;

/**
 * ランキング情報表示
 */
public class GUI_RankingAnalysis : AbstractGUIWindow, IAssetObserver
{
  /**
   * モチベーションテキスト
   */
  public UILabel MotivationalText;

  /**
   * メダルのための達成目標
   */
  public UILabel BetterMedalRequirement;

  /**
   * メダル表示
   */
  public UITexture MedalDisplay;

  /**
   * メダル達成していない
   */
  public Texture NoMedal;

  /**
   * ブロンズメダル
   */
  public Texture BronzeMedal;

  /**
   * シルバーメダル
   */
  public Texture SilverMedal;

  /**
   * ゴールドメダル
   */
  public Texture GoldMedal;

  /**
   * 開始処理
   */
  public void Start()
  {
    // Hidden from the start so nothing appears until SetData has filled in the content.
    gameObject.SetActiveRecursively(false);
  }

  public void SetData(AGameMode match, MatchResultAnalysis r, AGameModeMeta metaInf)
  {
    // 表示をセット
    if (match.IsArcade)
    {
      // アーケード
      MotivationalText.text = Lv.Get("LV_CONGRATS_ARCADE").ToString();

      // NoMedal is shown until the icon requested below is delivered through changeAsset, which
      // replaces it.
      MedalDisplay.mainTexture = NoMedal;
      BetterMedalRequirement.text = null;

      AssetManager.Instance.GetTexture(metaInf.IconAssetId, this);
      gameObject.SetActiveRecursively(true);
      return;
    }
    else
    {
      MotivationalText.text = Lv.Get(r.GetMatchMotiveTextLv()).ToString();

      // とりあえず達成したメダル表示
      switch (r.LastRewardMedal)
      {
        case RewardMedals.BRONZE:
          MedalDisplay.mainTexture = BronzeMedal;
          break;
        case RewardMedals.SILVER:
          MedalDisplay.mainTexture = SilverMedal;
          break;
        case RewardMedals.GOLD:
          MedalDisplay.mainTexture = GoldMedal;
          break;
        case RewardMedals.NONE:
        default:
          MedalDisplay.mainTexture = NoMedal;
          break;
      }

      // 次の達成条件を表示
      string targetValue;
      string medalReqLv = GetNextBetterRequirementsLV(metaInf, r.NextRewardMedal, r.NextTarget, out targetValue);
      Lv medalLv = Lv.Get(medalReqLv, Lv.CurrentLang);
      // Only keys that declare placeholders get the formatted target. That target string is empty
      // when the next medal is not bronze, silver or gold.
      if (medalLv.VarCount > 0)
      {
        medalLv.SetValues(targetValue);
      }
      BetterMedalRequirement.text = medalLv.ToString();
    }

    // クリア演出でメダル表示は出したくないのでここまで来てから有効化する
    gameObject.SetActiveRecursively(true);
  }

  /// <summary>
  /// 次の達成条件表示文言取得
  /// </summary>
  protected string GetNextBetterRequirementsLV(AGameModeMeta metaInf, RewardMedals nextMedal, float nextTargetValue, out string nextTargetString)
  {
    nextTargetString = string.Empty;
    // This fallback key is returned when nextMedal is NONE or any value outside the three tiers,
    // and nextTargetString then stays empty.
    string medalReqLv = "LV_CANT_GET_BETTER_MEDAL";
    string bronzeReqLv;
    string silverReqLv;
    string goldReqLv;
    metaInf.SetNextMedalLVs(out bronzeReqLv, out silverReqLv, out goldReqLv);
    switch (nextMedal)
    {
      case RewardMedals.BRONZE:
        // Each tier formats the target with its own parameter entry, so a gold target uses the
        // "Gold" entry's format.
        metaInf.ParameterInfo["Bronze"].GetFormatLV(nextTargetValue, out nextTargetString);
        medalReqLv = bronzeReqLv;
        break;
      case RewardMedals.SILVER:
        metaInf.ParameterInfo["Silver"].GetFormatLV(nextTargetValue, out nextTargetString);
        medalReqLv = silverReqLv;
        break;
      case RewardMedals.GOLD:
        metaInf.ParameterInfo["Gold"].GetFormatLV(nextTargetValue, out nextTargetString);
        medalReqLv = goldReqLv;
        break;
    }
    return medalReqLv;
  }

  #region BaseClassImpliment

  protected override void ConnectEventHandlers()
  {
  }
  protected override void DisConnectEventHandlers()
  {
  }

  #endregion

  #region BaseClassImpliment_Asset

  public void changeAsset(int key, Object go)
  {
    // For any object that is not a Texture, the cast yields null, and that null is assigned to the
    // display as it is.
    Texture tex = go as Texture;

    MedalDisplay.mainTexture = tex;
  }

  #endregion
}
