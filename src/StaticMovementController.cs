/// <summary>
/// Holds position by passing its current position to Move.
/// </summary>
public class StaticMovementController : BaseMovementController {

    public override void doMovement(MovementControllerSettings controllerSettings){
        Move(controllerSettings, controllerSettings.currentPosition);
    }
}
