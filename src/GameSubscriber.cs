/// <summary>
/// Told by GameController of each step of a play.
/// </summary>
public interface GameSubscriber
{
    void gamePrepare();
    void gameStart();
    void onGame();
    void gameOver();
    void gameContinue();
    void offGame();
}
