using UnityEngine;

// This class works will all pawns that have a struggle state
public class PawnStateStruggle : PawnState {

  public override string DisplayName {
    get { return "Struggle"; }
  }

  public override void Start(Pawn myPawn, PawnState prevState) {
      
  }

  /// <summary>
  /// Always returns null, so this state never requests a transition on its own.
  /// </summary>
  public override PawnState Update(Pawn myPawn) {
    PawnState newState = null;
    return newState;
  }

  public override void Stop(Pawn myPawn, PawnState nextState) {

  }

  /// <summary>
  /// Always refuses the action, so no action can be prepared while the pawn is in this state.
  /// </summary>
  public override bool PrepareAction(Pawn myPawn, PawnActionBase action, bool forceInterrupt=false, bool random=false) {
    return false;
  }
}
