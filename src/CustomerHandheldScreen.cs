/*
 * Handheld menu for a customer with an active curve ball. Open hides every action button and then
 * shows the set for the curve ball type: assist for CodeWhite, walk or point for Directions, agree
 * or disagree for PersonalShopper. Directions and PersonalShopper also take back the customer's
 * indicator and borrow a chat box, held in chat. Each handler closes the screen and either leads
 * the customer, walks the player over to assist, or plays an interaction whose completion reports
 * a failure to the curve ball controller.
 */
using UnityEngine;
using UnityEngine.AI;
using TMPro;
public class CustomerHandheldScreen : HandheldScreen
{
  public override string ScreenName { get { return CustomerScreenName; } }

  public override void TransitionOut()
  {
    base.TransitionOut();

    // Only the two chat-based curve balls took the indicator and a chat box in Open, so only they
    // restore the indicator and give the box back here.
    switch (customer.CustomerData.currentCurveBall)
    {
      case CustomerCurveBallType.Directions:
      case CustomerCurveBallType.PersonalShopper:
        customer.CheckIndicator();
        ReturnChatBox();
        break;
    }
  }

  public void OnWalkToProduct()
  {
    Close();
    // ReturnChatBox nulls chat, so a second call, as from TransitionOut, has nothing left to
    // return.
    ReturnChatBox();
    // Directions leads to a single location; the personal shopper path picks a random count
    // instead.
    gameSceneManager.PlayerCharacter.LeadCustomerToProduct(customer, 1);
  }
  public void OnPointToAisle()
  {
    PlayerCharacter player = gameSceneManager.PlayerCharacter;
    // Without a configured interaction the failure is reported immediately, not after an
    // interaction finishes.
    if (null != pointInteraction)
    {
      ObleDor.Data.Singleton<InteractionHandlerMaster>.Instance.Play(pointInteraction, player, player, OnPointToAisleFinished);
    }
    else
    {
      OnPointToAisleFinished();
    }
    Close();
  }
  private void OnPointToAisleFinished()
  {
    gameController.CurveBallController.CustomerDirectionsCurveBall.Fail(customer);
  }

  public void OnPersonalShopperAgree()
  {
    Close();
    ReturnChatBox();

    // Integer Random.Range excludes its upper bound, so the +1 makes the maximum reachable: min 2
    // and max 4 yield 2, 3 or 4.
    int locations = Random.Range(gameProperties.customerPersonalShopperMinLocations,
                                 gameProperties.customerPersonalShopperMaxLocations + 1);
    gameSceneManager.PlayerCharacter.LeadCustomerToProduct(customer, locations);
  }
  public void OnPersonalShopperDisagree()
  {
    Close();

    PlayerCharacter player = gameSceneManager.PlayerCharacter;
    if (null != disagreePersonalShopperInteraction)
    {
      ObleDor.Data.Singleton<InteractionHandlerMaster>.Instance.Play(disagreePersonalShopperInteraction, player, player, OnFailPersonalShopper);
    }
    else
    {
      OnFailPersonalShopper();
    }
  }

  private void OnFailPersonalShopper()
  {
    gameController.CurveBallController.CustomerPersonalShopperCurveBall.Fail(customer);
  }

  public void OnAssist()
  {
    // Looks for a point on the NavMesh within 2.5 units of the customer; if there is none, the
    // button does nothing.
    if (NavMesh.SamplePosition(customer.transform.position, out NavMeshHit navMeshHit, 2.5f, NavMesh.AllAreas))
    {
      MovePlayerToAndAct(navMeshHit.position, OnStartAssist, PlayerCharacterSpeed.Emergency);
    }
  }

  private void OnStartAssist()
  {
    // OnAssistFinished runs when this timed action completes, while the customer plays its own
    // assisted interaction alongside.
    gameSceneManager.DoAction(gameProperties.codeWhiteLength, gameProperties.codeWhiteClockTime,
                              gameProperties.codeWhiteAssistActionText, OnAssistFinished,
                              ObleDor.Data.Library<TaskInteractionList>.Instance.FallenAssistInteraction, customer);
    ObleDor.Data.Singleton<InteractionHandlerMaster>.Instance.Play(ObleDor.Data.Library<TaskInteractionList>.Instance.FallenAssistedInteraction, customer, ObleDor.Data.Singleton<GameSceneManager>.Instance.PlayerCharacter);
    customer.PlayerHelping();
    // The CodeWhite curve ball is told the player is working before the assist finishes.
    gameController.CurveBallController.CodeWhiteCurveBall.PlayerWorking = true;

    Close();
  }

  private void OnAssistFinished()
  {
    customer.Assisted();
    gameController.CurveBallController.CodeWhiteCurveBall.Assisted(customer.CustomerData);
  }

  private void ReturnChatBox()
  {
    if (null != chat)
    {
      customer.ReturnChatBox(chat);
      chat = null;
    }
  }

  public void OnCancel()
  {
    Close();
  }

  public void Open(Customer customer)
  {
    this.customer = customer;

    cancelButton.SetActive(false);
    assistButton.SetActive(false);
    walkToProductButton.SetActive(false);
    pointToAisleButton.SetActive(false);
    personalShopperButton.SetActive(false);
    disagreePersonalShopperButton.SetActive(false);

    switch (customer.CustomerData.currentCurveBall)
    {
      case CustomerCurveBallType.CodeWhite:
        assistButtonText.text = string.Format(gameProperties.codeWhiteAssistButtonText, gameProperties.codeWhiteClockTime);
        assistButton.SetActive(true);
        break;
      case CustomerCurveBallType.Directions:
        walkToProductButton.SetActive(true);
        walkToProductButtonText.text = gameProperties.walkToProductButtonText;

        pointToAisleButton.SetActive(true);
        pointToAisleButtonText.text = gameProperties.pointToAisleButtonText;

        // The indicator is withdrawn while the chat box is shown; TransitionOut restores both.
        customer.ReturnIndicator();
        chat = customer.Chat(gameProperties.customerDirectionChat);
        break;
      case CustomerCurveBallType.PersonalShopper:
        personalShopperButton.SetActive(true);
        disagreePersonalShopperButton.SetActive(true);

        personalShopperButtonText.text = gameProperties.customerPersonalShopperAgreeButtonText;
        disagreePersonalShopperButtonText.text = gameProperties.customerPersonalShopperDisagreeButtonText;

        customer.ReturnIndicator();
        chat = customer.Chat(gameProperties.customerPersonalShopperChat);
        break;
    }

    handheldUI.Open(this);
  }

  [SerializeField]
  private GameObject cancelButton = null,
                     assistButton = null;
  [SerializeField]
  private TextMeshProUGUI assistButtonText = null;

  [SerializeField]
  private GameObject walkToProductButton = null;
  [SerializeField]
  private TextMeshProUGUI walkToProductButtonText = null;
  [SerializeField]
  private GameObject pointToAisleButton = null;
  [SerializeField]
  private TextMeshProUGUI pointToAisleButtonText = null;
  [SerializeField]
  private InteractionBlock pointInteraction = null;

  [SerializeField]
  private GameObject personalShopperButton = null;
  [SerializeField]
  private TextMeshProUGUI personalShopperButtonText = null;
  [SerializeField]
  private GameObject disagreePersonalShopperButton = null;
  [SerializeField]
  private TextMeshProUGUI disagreePersonalShopperButtonText = null;
  [SerializeField]
  private InteractionBlock disagreePersonalShopperInteraction = null;

  public const string CustomerScreenName = "customer";

  private Customer customer;
  private StoreSection targetStoreSection;
  /// <summary>
  /// Chat box borrowed from the customer in Open; null when none is held.
  /// </summary>
  private ChatDisplay chat;
}
