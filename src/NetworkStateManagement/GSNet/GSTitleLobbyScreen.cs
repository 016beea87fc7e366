/*
 * Runs the internet lobby screen: a server list, a player list and a chat box, drawn around three
 * fixed buttons. LoadContent finds or creates the shared peer component and subscribes to its
 * server-list events, which add, remove, refresh or clear server entries in MenuEntries.
 * TransitionedOn then connects with the player's name and listens for chat, and TransitionedOff
 * leaves the room, so LoadContent must run first. HandleInput turns wheel, click and drag input
 * into target scroll rows and chat text. Update eases each displayed scroll position toward its
 * target, and Draw renders rows at fractional offsets, fading the partly visible edge rows.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using NetworkStateManagement.Screens;
using NetworkStateManagement.Influence;
using NetworkStateManagement.Lidgren;

namespace NetworkStateManagement.GSNet
{
    /// <summary>
    /// Lobby for internet games. The first three menu entries are the fixed buttons; server entries
    /// are inserted ahead of them at index 0, so the list count minus 3 is used as the server
    /// count.
    /// </summary>
    internal class GSTitleLobbyScreen : MenuScreen
    {
        /// <summary>
        /// Shared peer component, found among or added to the game's components in LoadContent; it
        /// supplies the server events, the room's player names and chat, and is passed on to child
        /// screens.
        /// </summary>
        GameSpyPeerComponent component;

        /// <summary>
        /// The three fixed entries, added in the constructor; server entries are inserted before
        /// them, so these remain the last three items of MenuEntries.
        /// </summary>
        private MainMenuEntry back, host, changeName;

        private Texture2D grid, gridB, chatBox, chatBoxB, playerBox, playerBoxB, dot, slider;
        /// <summary>
        /// Half sizes of the server grid, chat box and player box textures, subtracted from a
        /// centre point in Draw so each texture is drawn centred there.
        /// </summary>
        private Vector2 gSize, cSize, pSize;

        private ContentManager content;
        private SpriteFont smallFont;
        private SpriteFont tinyFont;

        //Player names
        private Rectangle PlayerListRectangle = new Rectangle(800, 382, 200, 150);
        /// <summary>
        /// Player-list scroll as a fractional row index: the displayed value eases toward the
        /// target, which wheel and slider input set to whole rows.
        /// </summary>
        private float nameListScrollPosition = 0;
        private float targetNameListScrollPosition = 0;

        //Servers
        private Rectangle ServerListRectangle = new Rectangle(0, 184, 1066, 156);
        /// <summary>
        /// Rows shown at once in each list; a slider appears only when a list has more rows than
        /// its count.
        /// </summary>
        const int SERVER_DISPLAY_COUNT = 6;
        const int CHAT_DISPLAY_COUNT = 7;
        const int NAME_DISPLAY_COUNT = 6;
        private float serverScrollPosition = 0;
        private float targetServerScrollPosition = 0;

        //Chat
        private Rectangle ChatRectangle = new Rectangle(66, 382, 689, 111);
        private Rectangle ChatInputRectange = new Rectangle(66, 498, 689, 34);
        private List<string> chatMessages = new List<string>();
        /// <summary>
        /// Displayed chat scroll row, eased in Update toward the row that shows the last
        /// CHAT_DISPLAY_COUNT messages less chatScrollAdjust; it goes negative while there are
        /// fewer messages than rows.
        /// </summary>
        private float chatScrollPosition = 0;
        /// <summary>
        /// How many rows the chat view is scrolled back from the newest messages; zero keeps the
        /// newest messages in view.
        /// </summary>
        private int chatScrollAdjust = 0;

        /// <summary>
        /// True while the left button drags a slider; set by a new click on that slider and cleared
        /// once the button is released.
        /// </summary>
        bool scrollingNames = false;
        bool scrollingServers = false;

        /// <summary>
        /// True while the chat input box has focus, which also makes IsAcceptingTextInput report
        /// true.
        /// </summary>
        bool chatInput = false;
        TextInput textInput;
        /// <summary>
        /// Chat text typed so far, drawn in the input box and sent on Enter.
        /// </summary>
        string chatBuffer = "";

        public override bool IsAcceptingTextInput
        {
            get
            {
                return chatInput;
            }
        }

        /// <summary>
        /// Adds the fixed entries in the order back, host, changeName, so with no servers they sit
        /// at indices 0 to 2; Draw treats a negative SelectedEntry as nothing selected.
        /// </summary>
        public GSTitleLobbyScreen()
            : base("internet games")
        {
            CanSelectNone = true;

            back = new MainMenuEntry("back");
            back.Selected += OnCancel;
            MenuEntries.Add(back);

            host = new MainMenuEntry("host game");
            host.Selected += host_Selected;
            MenuEntries.Add(host);

            changeName = new MainMenuEntry("change alias");
            changeName.Selected += changeName_Selected;
            MenuEntries.Add(changeName);
        }

        /// <summary>
        /// Opens name entry with the shared component and no error shown.
        /// </summary>
        void changeName_Selected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new NameEntryScreen(component, NameEntryScreen.ErrorType.None), e.PlayerIndex);
        }

        /// <summary>
        /// Hosting starts from the colour picker built with the component alone; JoinGame also
        /// passes a network layer.
        /// </summary>
        void host_Selected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new ColorPickerScreen(component), ControllingPlayer);
        }

        /// <summary>
        /// If several matching components exist, the last one found is kept; a newly created one is
        /// initialised before it is added to the game's components.
        /// </summary>
        public override void LoadContent()
        {
            foreach (GameComponent gc in ScreenManager.Game.Components)
            {
                if (gc is GameSpyPeerComponent)
                {
                    component = gc as GameSpyPeerComponent;
                }
            }

            if (component == null)
            {
                component = new GameSpyPeerComponent(ScreenManager.Game);
                component.Initialize();
                ScreenManager.Game.Components.Add(component);
            }

            // These handlers keep MenuEntries in step with the component's server list;
            // UnloadContent removes them.
            component.ServerListClearEvent += new EventHandler(ClearServerList);
            component.ServerListAddEvent += new EventHandler<ServerEventArgs>(AddServer);
            component.ServerListRemoveEvent += new EventHandler<ServerEventArgs>(RemoveServer);
            component.ServerListUpdateEvent += new EventHandler<ServerEventArgs>(UpdateServer);
            
            // The content manager is created only once, so a reload reuses it; UnloadContent
            // unloads everything it loaded.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            grid = content.Load<Texture2D>("serverList");
            gridB = content.Load<Texture2D>("serverListB");
            gSize = new Vector2(grid.Width, grid.Height) / 2;

            chatBox = content.Load<Texture2D>("chat");
            chatBoxB = content.Load<Texture2D>("chatB");
            cSize = new Vector2(chatBoxB.Width, chatBox.Height) / 2;

            playerBox = content.Load<Texture2D>("grid_small");
            playerBoxB = content.Load<Texture2D>("grid_smallB");
            pSize = new Vector2(playerBox.Width, playerBox.Height) / 2;

            dot = content.Load<Texture2D>("dot");
            slider = content.Load<Texture2D>("scroller");

            smallFont = content.Load<SpriteFont>("descfont");

            tinyFont = content.Load<SpriteFont>("tinyfont");

            base.LoadContent();
        }

        public override void UnloadContent()
        {
            // Removing a newly created delegate works because delegates with the same target and
            // method compare equal, so this detaches the handlers added in LoadContent.
            component.ServerListClearEvent -= new EventHandler(ClearServerList);
            component.ServerListAddEvent -= new EventHandler<ServerEventArgs>(AddServer);
            component.ServerListRemoveEvent -= new EventHandler<ServerEventArgs>(RemoveServer);
            component.ServerListUpdateEvent -= new EventHandler<ServerEventArgs>(UpdateServer);
            content.Unload();

            base.UnloadContent();
        }

        public override void TransitionedOn()
        {
            // Text input is hooked to the game window only while the screen is on; TransitionedOff
            // disposes it.
            textInput = new TextInput(ScreenManager.Game.Window.Handle, true);

            //Connect
            component.Connect(FCOptions.Name);
            // Chat arrives only while the screen is on; TransitionedOff detaches this handler when
            // it leaves the room.
            component.ChatMessageReceivedEvent += new EventHandler<ChatEventArgs>(AddChatMessage);
 	        base.TransitionedOn();
        }

        public override void TransitionedOff()
        {
            // The null check and reset keep a second call from disposing the same object twice.
            if (textInput != null)
            {
                textInput.Dispose();
                textInput = null;
            }

            //Disconnect
            component.LeaveTitleRoom();
            component.ChatMessageReceivedEvent -= new EventHandler<ChatEventArgs>(AddChatMessage);
            
            base.TransitionedOff();
        }

        /// <summary>
        /// Matches entries by reference to the event's server object and refreshes that server's
        /// extra data in place.
        /// </summary>
        private void UpdateServer(object sender, ServerEventArgs e)
        {
            for (int i = MenuEntries.Count - 1; i >= 0; i--)
            {
                if (MenuEntries[i] is GSServerMenuEntry && (MenuEntries[i] as GSServerMenuEntry).Server == e.Server)
                {
                    (MenuEntries[i] as GSServerMenuEntry).Server.RefreshExtraData();
                }
            }
        }

        private void RemoveServer(object sender, ServerEventArgs e)
        {
            // Walking backward stops RemoveAt from shifting an unvisited entry into the current
            // index, so every matching entry is removed.
            for (int i = MenuEntries.Count - 1; i >= 0; i--)
            {
                if (MenuEntries[i] is GSServerMenuEntry && (MenuEntries[i] as GSServerMenuEntry).Server == e.Server)
                {
                    MenuEntries.RemoveAt(i);
                }
            }
        }

        private void AddServer(object sender, ServerEventArgs e)
        {
            MenuEntry entry = new GSServerMenuEntry(e.Server);
            entry.Selected += new EventHandler<PlayerIndexEventArgs>(JoinGame);
            // Inserting at index 0 keeps server entries ahead of the three fixed entries, so
            // indices 0 to Count - 4 hold servers and the newest server comes first.
            MenuEntries.Insert(0, entry);
        }

        /// <summary>
        /// Only server entries carry this handler, so the cast yields the entry whose server is
        /// joined. The colour picker is added first and, while NAT negotiation is still running,
        /// the connecting screen is added after it, on top.
        /// </summary>
        private void JoinGame(object sender, PlayerIndexEventArgs e)
        {
            GSServerMenuEntry me = sender as GSServerMenuEntry;
            
            AbstractNetworkLayer anl = component.ConnectToServer(me.Server, "");

            //Load pull menu screen
            ScreenManager.AddScreen(new ColorPickerScreen(anl, component), e.PlayerIndex);

            if (component.NatNegInProgress)
            {
                ScreenManager.AddScreen(new ConnectingScreen(anl, component), e.PlayerIndex);
            }
        }

        /// <summary>
        /// Removes each server entry and keeps the three fixed entries, walking backward for the
        /// same reason as RemoveServer.
        /// </summary>
        private void ClearServerList(object sender, EventArgs e)
        {
            for (int i = MenuEntries.Count - 1; i >= 0; i--)
            {
                if (MenuEntries[i] is GSServerMenuEntry)
                {
                    MenuEntries.RemoveAt(i);
                }
            }
        }

        private void AddChatMessage(object sender, ChatEventArgs e)
        {
            chatMessages.Add(e.Message);
            // When the view is scrolled back, raising the adjustment by one keeps the same rows
            // shown: the target row is Count - 7 - adjust, so growing both by one leaves it
            // unchanged. At zero the view follows new messages.
            if (chatScrollAdjust != 0)
            {
                chatScrollAdjust++;
            }
        }

        /// <summary>
        /// Disconnects from the service before the base cancel closes the screen.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            component.Disconnect();
            base.OnCancel(playerIndex);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, 	bool coveredByOtherScreen)
        {
            if (IsActive)
            {
                // Eases 10% of the way to the target each frame: from 0 toward 2 it goes 0.2,
                // 0.38, 0.542 and so on. The Max keeps a negative target from showing rows above
                // the first.
                nameListScrollPosition = 0.9f * nameListScrollPosition + 0.1f * targetNameListScrollPosition;
                nameListScrollPosition = Math.Max(nameListScrollPosition, 0);

                // Example: 10 messages with no adjustment give a target of 3, which shows messages
                // 3 to 9; with 4 messages the target is -3, which Draw handles by starting at
                // message 0 and shifting rows downward.
                chatScrollPosition = 0.9f * chatScrollPosition + 0.1f * (chatMessages.Count - CHAT_DISPLAY_COUNT - chatScrollAdjust);

                serverScrollPosition = 0.9f * serverScrollPosition + 0.1f * targetServerScrollPosition;
                serverScrollPosition = Math.Max(serverScrollPosition, 0);
            }

 	        base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
 	        base.HandleInput(input);
 
            // Wheel movement since the last frame; only its sign is used below, so each frame with
            // wheel movement moves one row. A positive value lowers list targets toward the first
            // row and raises chatScrollAdjust toward older messages.
            float deltaY = (float)(input.CurrentMouseState.ScrollWheelValue - input.LastMouseState.ScrollWheelValue) / 100;

            Point mLoc = new Point(input.CurrentMouseState.X, input.CurrentMouseState.Y);
            // Max comes before Min here, so with fewer players than NAME_DISPLAY_COUNT the
            // negative upper limit wins, and Update's clamp then holds the displayed position at
            // 0.
            if (PlayerListRectangle.Contains(mLoc))
            {
                targetNameListScrollPosition -= Math.Sign(deltaY);
                //Never let them go below 0
                targetNameListScrollPosition = Math.Max(targetNameListScrollPosition, 0);

                //Never let them scroll them off the list.
                targetNameListScrollPosition = Math.Min(targetNameListScrollPosition, component.PlayersInRoom.Length-NAME_DISPLAY_COUNT);
            }

            //Servers
            if (ServerListRectangle.Contains(mLoc))
            {
                //-3 for the "exit", "host game" and "change alias"
                targetServerScrollPosition -= Math.Sign(deltaY);
                //Never let them go below 0
                targetServerScrollPosition = Math.Max(targetServerScrollPosition, 0);

                //Never let them scroll them off the list.
                targetServerScrollPosition = Math.Min(targetServerScrollPosition, MenuEntries.Count - 3 - SERVER_DISPLAY_COUNT);
            }

            // Chat clamps in the other order, Min then Max, so chatScrollAdjust stays between 0
            // and Count - 7 and is 0 when all messages fit. Example: 12 messages allow scrolling
            // back at most 5 rows.
            if (ChatRectangle.Contains(mLoc))
            {
                chatScrollAdjust += Math.Sign(deltaY);
                chatScrollAdjust = Math.Min(chatScrollAdjust, chatMessages.Count - CHAT_DISPLAY_COUNT);
                chatScrollAdjust = Math.Max(chatScrollAdjust, 0);
            }

            // A new click inside the input box gives it focus and discards anything the text input
            // gathered before the click; a click anywhere else takes focus away.
            if (input.IsNewMouseClick(true))
            {
                if (ChatInputRectange.Contains(mLoc))
                {
                    chatInput = true;

                    if (textInput != null)
                    {
                        textInput.clearBuffer();
                    }
                }
                else
                {
                    chatInput = false;
                }

                // Drags start only on a new click on a visible slider; with no slider the
                // rectangle is empty and contains no point.
                Rectangle sliderRectangle = GetNameSliderRect();
                if (sliderRectangle.Contains(mLoc))
                {
                    scrollingNames = true;
                }

                sliderRectangle = GetServerSliderRect();
                if (sliderRectangle.Contains(mLoc))
                {
                    scrollingServers = true;
                }
            }

            // Releasing the button ends both drags, so a drag continues while the button is held
            // even if the pointer leaves the slider.
            if (input.CurrentMouseState.LeftButton == ButtonState.Released)
            {
                scrollingNames = false;
                scrollingServers = false;
            }

            if (scrollingNames)
            {
                //See where it is inside the rectangle

                float newPos = (float)(mLoc.Y - PlayerListRectangle.Y) / (float)PlayerListRectangle.Height;

                // Maps the pointer's height in the list rectangle to a row: Y 457 in a rectangle
                // starting at 382 and 150 high gives 0.5, and with 10 players 0.5 × 4 rounds to
                // row 2. A pointer above or below the rectangle gives a fraction outside 0 to 1,
                // which the clamps below bring back.
                float clientScreensPosition = newPos * (component.PlayersInRoom.Length - NAME_DISPLAY_COUNT);
                targetNameListScrollPosition = (int)Math.Round(clientScreensPosition);

                //Never let them go below 0
                targetNameListScrollPosition = Math.Max(targetNameListScrollPosition, 0);

                //Never let them scroll them off the list.
                targetNameListScrollPosition = Math.Min(targetNameListScrollPosition, component.PlayersInRoom.Length - NAME_DISPLAY_COUNT);
            }

            if (scrollingServers)
            {
                float newPos = (float)(mLoc.Y - ServerListRectangle.Y) / (float)ServerListRectangle.Height;

                // Same mapping for servers, with Count - 3 as the server count: 12 entries hold 9
                // servers, and the pointer at mid-height gives 0.5 × 3 = 1.5, which rounds to row
                // 2.
                float clientScreensPosition = newPos * (MenuEntries.Count - 3 - SERVER_DISPLAY_COUNT);
                targetServerScrollPosition = (int)Math.Round(clientScreensPosition);

                //Never let them go below 0
                targetServerScrollPosition = Math.Max(targetServerScrollPosition, 0);

                //Never let them scroll them off the list.
                targetServerScrollPosition = Math.Min(targetServerScrollPosition, MenuEntries.Count - 3 - SERVER_DISPLAY_COUNT);
            }

          

            // Text typed since the last frame is appended and one character is dropped for a
            // backspace; the text input buffer is cleared afterwards so the same characters are
            // not appended again next frame.
            if (chatInput && textInput != null)
            {
                chatBuffer += textInput.Buffer;
                if (textInput.BackSpace && chatBuffer.Length > 0)
                {
                    chatBuffer = chatBuffer.Substring(0, chatBuffer.Length - 1);
                }

                //Make sure its not too long
                while (tinyFont.MeasureString(FCOptions.Name + ": " + chatBuffer).X > 650)
                {
                    // Characters are cut from the end until the name, colon and text measure at
                    // most 650 pixels in the chat font.
                    chatBuffer = chatBuffer.Substring(0, chatBuffer.Length - 1);
                }

                textInput.clearBuffer();

                PlayerIndex junk;
                // Enter sends only non-empty text and then clears the buffer; empty input is
                // ignored.
                if (input.IsNewKeyPress(Keys.Enter, null, out junk))
                {
                    if (!string.IsNullOrEmpty(chatBuffer))
                    {
                        component.SendChatMessage(chatBuffer);
                        chatBuffer = "";
                    }
                }
            }
        }

        /// <summary>
        /// The slider exists only when there are more players than rows; otherwise the empty
        /// rectangle makes the hit test in HandleInput fail.
        /// </summary>
        private Rectangle GetNameSliderRect()
        {
            if (component.PlayersInRoom.Length > NAME_DISPLAY_COUNT)
            {
                return new Rectangle((int)GetNameSliderPos().X, (int)GetNameSliderPos().Y, slider.Width, slider.Height);
            }
            else
            {
                return new Rectangle();
            }
        }

        /// <summary>
        /// Servers are MenuEntries.Count less the three fixed entries; example: 10 entries hold 7
        /// servers, more than 6 rows, so a slider exists.
        /// </summary>
        private Rectangle GetServerSliderRect()
        {
            if (MenuEntries.Count - 3 > SERVER_DISPLAY_COUNT)
            {
                return new Rectangle((int)GetServerSliderPos().X, (int)GetServerSliderPos().Y, slider.Width, slider.Height);
            }
            else
            {
                return new Rectangle();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Squaring the transition position eases the slide: at 0 nothing moves, and the title
            // rises by 512 pixels and the bottom buttons drop by 100 pixels, scaled by this value.
            float transOffset = (float)Math.Pow(TransitionPosition, 2);

            // Draw the background rectangle.
            Vector2 origin = new Vector2(533, 94 );
            // TransitionAlpha divided by 255 gives an opacity factor for textures and text; the
            // text colour follows the dark background option.
            Color color = Color.White * (TransitionAlpha / 255f);
            Color textCol = (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f);
            origin.Y -= transOffset * 512;

            SpriteFont titleFont = ScreenManager.TitleFont;
            // Narrows the shared title font's spacing for this title; set back once it is drawn.
            titleFont.Spacing -= 30;
            Vector2 titleOrigin = titleFont.MeasureString(MenuTitle) / 2;

            // Draw the entries in the center of the screen.
            spriteBatch.Begin();

            //Display the special bar entries
            Vector2 pos = new Vector2(35, 580 + 100 * transOffset);
            // Each fixed entry is drawn with 0 when selected and 2 otherwise; its index is looked
            // up because server insertions move it.
            bool selected = SelectedEntry == MenuEntries.IndexOf(back);
            back.Draw(this, pos, selected ? 0 : 2, gameTime);

            pos = new Vector2(1000, 580 + 100 * transOffset);
            selected = SelectedEntry == MenuEntries.IndexOf(host);
            host.Draw(this, pos, selected ? 0 : 2, gameTime);

            changeName.Draw(this, new Vector2(900, (ScreenManager.Font.LineSpacing / 2) + 532), SelectedEntry == MenuEntries.IndexOf(changeName) ? 0 : 2, gameTime);

            spriteBatch.DrawString(titleFont, MenuTitle, origin, textCol, 0, titleOrigin, 1f, 0, 0);
            titleFont.Spacing += 30;

            //Grids
            spriteBatch.Draw(FCOptions.DarkBG ? gridB : grid, new Vector2(533, 262) - gSize, color);
            spriteBatch.Draw(FCOptions.DarkBG ? chatBoxB : chatBox, new Vector2(411, 457) - cSize, color);
            spriteBatch.Draw(FCOptions.DarkBG ? playerBoxB : playerBox, new Vector2(900, 457) - pSize, color);

            //Sliders
            if (component.PlayersInRoom.Length > NAME_DISPLAY_COUNT)
            {
                // The slider is drawn in text colour, under the same more-rows-than-display
                // condition as its hit rectangle.
                spriteBatch.Draw(slider, GetNameSliderPos(), textCol);
            }

            if (MenuEntries.Count - 3 > SERVER_DISPLAY_COUNT)
            {
                spriteBatch.Draw(slider, GetServerSliderPos(), textCol);
            }

            //Title (for server list) and other column names
            float headerLocationY = 270 - gSize.Y;
            // Section headers sit just above their boxes because each string's measured height is
            // subtracted from the box's Y.
            spriteBatch.DrawString(ScreenManager.Font, "host",
                new Vector2(94, headerLocationY - ScreenManager.Font.MeasureString("host").Y - 4), textCol);

            spriteBatch.DrawString(ScreenManager.Font, "chat",
                new Vector2(ChatRectangle.X + 28, ChatRectangle.Y - ScreenManager.Font.MeasureString("chat").Y + 1), textCol);

            spriteBatch.DrawString(ScreenManager.Font, "player list",
                new Vector2(PlayerListRectangle.X + (PlayerListRectangle.Width/2) - (int)(ScreenManager.Font.MeasureString("player list").X / 2),
                    PlayerListRectangle.Y - ScreenManager.Font.MeasureString("player list").Y + 1), textCol);

            headerLocationY -= 5;

            // Column headings are centred on these X positions with their bottom edge at this Y,
            // and the bars below mark the column breaks.
            DrawCenteredText(spriteBatch, smallFont, "players / total", new Vector2(340, headerLocationY), textCol);
            DrawCenteredText(spriteBatch, smallFont, "ego", new Vector2(530, headerLocationY), textCol);
            DrawCenteredText(spriteBatch, smallFont, "team play", new Vector2(630, headerLocationY), textCol);
            DrawCenteredText(spriteBatch, smallFont, "respawn", new Vector2(750, headerLocationY), textCol);
            DrawCenteredText(spriteBatch, smallFont, "ai level", new Vector2(855, headerLocationY), textCol);
            DrawCenteredText(spriteBatch, smallFont, "neutrals", new Vector2(955, headerLocationY), textCol);

            DrawCenteredText(spriteBatch, smallFont, "|", new Vector2(567, headerLocationY), textCol);
            DrawCenteredText(spriteBatch, smallFont, "|", new Vector2(693, headerLocationY), textCol);
            DrawCenteredText(spriteBatch, smallFont, "|", new Vector2(805, headerLocationY), textCol);
            DrawCenteredText(spriteBatch, smallFont, "|", new Vector2(905, headerLocationY), textCol);
            

            // True when a fixed button or nothing is selected; every server row is then drawn with
            // 4 instead of its distance from the selected entry.
            selected = SelectedEntry == MenuEntries.IndexOf(back) ||
                        SelectedEntry == MenuEntries.IndexOf(host) ||
                        SelectedEntry == MenuEntries.IndexOf(changeName) ||
                        SelectedEntry < 0;

            // Draws from the scroll position's integer part through NAME_DISPLAY_COUNT rows past
            // it, one more row than fits, so one row slides in as another slides out. Example:
            // position 2.3 draws rows 2 to 8, row 2 at alpha 0.7, row 8 at alpha 0.3, each (i -
            // 2.3) line heights down.
            for (int i = (int)nameListScrollPosition; i <= nameListScrollPosition + NAME_DISPLAY_COUNT && i < component.PlayersInRoom.Length; i++)
            {
                float alpha = 1;

                if (i == (int)nameListScrollPosition)
                {
                    alpha = 1 - (nameListScrollPosition - (int)nameListScrollPosition);
                }

                if (i == (int)nameListScrollPosition + NAME_DISPLAY_COUNT)
                {
                    alpha = nameListScrollPosition - (int)nameListScrollPosition;
                }

                // Alpha is also capped by 1 - TransitionPosition, so the names fade out with the
                // screen transition.
                spriteBatch.DrawString(ScreenManager.SmallFont, component.PlayersInRoom[i],
                new Vector2(PlayerListRectangle.X+10, PlayerListRectangle.Y+20 + (i - nameListScrollPosition) * ScreenManager.SmallFont.LineSpacing),
                textCol * Math.Min(alpha, 1 - TransitionPosition));
            }

            // Server rows use the same edge fading; because servers fill indices 0 to Count - 4, i
            // is both the row and the MenuEntries index, so the cast holds and i - SelectedEntry
            // is a distance in rows.
            for (int i = (int)serverScrollPosition; i <= serverScrollPosition + SERVER_DISPLAY_COUNT && i < MenuEntries.Count-3; i++)
            {
                float alpha = 1;

                if (i == (int)serverScrollPosition)
                {
                    alpha = 1 - (serverScrollPosition - (int)serverScrollPosition);
                }

                if (i == (int)serverScrollPosition + SERVER_DISPLAY_COUNT)
                {
                    alpha = serverScrollPosition - (int)serverScrollPosition;
                }

                (MenuEntries[i] as GSServerMenuEntry).Draw(this, ServerListRectangle.Y+10 + smallFont.LineSpacing * 1.5f * ((i - serverScrollPosition) + 0.5f), selected ? 4 : Math.Abs(i - SelectedEntry), alpha, gameTime);
            }

            // Starts at message 0 while the position is negative, when there are fewer messages
            // than CHAT_DISPLAY_COUNT; the negative offset then draws those rows lower in the box.
            for (int i = Math.Max((int)chatScrollPosition, 0); i < chatMessages.Count && i <= chatScrollPosition + CHAT_DISPLAY_COUNT; i++)
            {
                float alpha = 1;

                if (i == (int)chatScrollPosition)
                {
                    alpha = 1 - (chatScrollPosition - (int)chatScrollPosition);
                }

                // The last message also takes the fading weight, so a new message at the bottom
                // fades in as the view eases onto it.
                if (i == (int)chatScrollPosition + CHAT_DISPLAY_COUNT || i == chatMessages.Count - 1)
                {
                    // Truncation rounds a negative position toward zero, so Floor gives the
                    // fraction above the lower whole number: -2.4 gives -2.4 - (-3) = 0.6, where
                    // truncation would give -0.4.
                    if (chatScrollPosition < 0)
                    {
                        alpha = chatScrollPosition - (int)Math.Floor(chatScrollPosition);
                    }
                    else
                    {
                        alpha = chatScrollPosition - (int)chatScrollPosition;
                    }
                }

                spriteBatch.DrawString(tinyFont, chatMessages[i],
                new Vector2(ChatRectangle.X+10, ChatRectangle.Y+10 + (i - chatScrollPosition) * tinyFont.LineSpacing),
                textCol * Math.Min(alpha, 1 - TransitionPosition));
            }

            // An underscore after the text marks that the input box has focus.
            spriteBatch.DrawString(tinyFont, chatBuffer + (chatInput ? "_" : ""), new Vector2(ChatInputRectange.X+10, ChatInputRectange.Y+10), textCol);

            // While no player names have arrived and the screen is not exiting, a connecting
            // message is shown over the server list.
            if (component.PlayersInRoom.Length == 0)
            {
                if (!IsExiting)
                {
                    DrawCenteredText(spriteBatch, ScreenManager.Font, "Connecting...", new Vector2(533, 300), textCol);
                }
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Maps the scroll position to a height along the grid's right edge: position 2 of 4
        /// possible gives 0.5, which puts the slider halfway between the grid's top and its bottom
        /// less the slider height. Callers check for more servers than rows first, so the divisor
        /// is at least 1.
        /// </summary>
        private Vector2 GetServerSliderPos()
        {
            float percentage = serverScrollPosition / ((float)MenuEntries.Count - 3 - SERVER_DISPLAY_COUNT);
            return new Vector2(533 + gSize.X - slider.Width, 262 - gSize.Y + (gSize.Y * 2 - slider.Height) * percentage);
        }

        /// <summary>
        /// Same mapping for the player box, with the player count less NAME_DISPLAY_COUNT as the
        /// divisor.
        /// </summary>
        private Vector2 GetNameSliderPos()
        {
            float percentage = nameListScrollPosition / ((float)component.PlayersInRoom.Length - NAME_DISPLAY_COUNT);
            return new Vector2(900+pSize.X-slider.Width, 457-pSize.Y+(pSize.Y*2-slider.Height)*percentage);
        }

        /// <summary>
        /// Centres the text horizontally on v and puts its bottom edge at v.Y, since the full
        /// measured height is subtracted.
        /// </summary>
        private void DrawCenteredText(SpriteBatch spriteBatch, SpriteFont spriteFont, string s, Vector2 v, Color c)
        {
            Vector2 size = spriteFont.MeasureString(s);
            spriteBatch.DrawString(spriteFont, s, v - new Vector2(size.X / 2, size.Y), c);
        }
    }
}
