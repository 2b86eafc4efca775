// Stand-in for NGUI's UISprite: an atlas sprite widget; keeps what its base keeps, draws nothing.
public class UISprite : UIBasicSprite {
}
