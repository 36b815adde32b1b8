/*
 * Shows a category's pages as a horizontal strip of slides that the user drags with the mouse or
 * first touch. FadeIn calls FillContent, which reads the current category from the Library
 * singleton, picks a start page from the progress string and passes it to Initialize. Initialize
 * rebuilds the strip around that page, and LoadPrevAndNextSlide keeps a window of the current
 * slide and its neighbours. Update sends mouse button 0 down, held and up to SlideBegan, Slide and
 * SlideEnded. After release it eases the content to the chosen page with SmoothDamp.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TeltaNix.UI
{
    public class ListController : CanvasFader
    {
        [SerializeField]
        public Text progressText;

        [SerializeField]
        public Transform content;

        [SerializeField]
        public GameObject prevIndicator;

        [SerializeField]
        public GameObject nextIndicator;

        [SerializeField]
        public Slide slidePrefab;

        [SerializeField]
        public AudioClip slideClip;

        /// <summary>
        /// The category passed to every slide InitSlide creates; it stays null until FillContent
        /// finds one.
        /// </summary>
        protected Manager.Category currentCategory;
        /// <summary>
        /// At most three live slides, for the pages current - 1, current and current + 1, each
        /// placed at x = slideWidth times its page index.
        /// </summary>
        protected Slide currentSlide;
        protected Slide prevSlide;
        protected Slide nextSlide;

        /// <summary>
        /// Zero-based page shown; it always stays within 0 to total - 1.
        /// </summary>
        protected int current;
        /// <summary>
        /// Page indices of prevSlide and nextSlide as last set; LoadPrevAndNextSlide compares them
        /// with current to see which way the strip moved.
        /// </summary>
        protected int prev;
        protected int next;
        /// <summary>
        /// Page count.
        /// </summary>
        protected int total = 1;
        
		/// <summary>
		/// Content position when the drag began; drag offsets are added to it.
		/// </summary>
		protected Vector3 initPostion;
		protected Vector3 targetPosition;
		protected Vector3 slideStartPosition;
        /// <summary>
        /// SmoothDamp's running velocity, carried from frame to frame while docking.
        /// </summary>
        protected Vector3 velocity;

        protected bool sliding;
        protected bool docking;
        /// <summary>
        /// Turns on once the finger has moved a tenth of the screen width and off again below a
        /// twentieth, so it does not flicker at the threshold.
        /// </summary>
        protected bool effected;

        /// <summary>
        /// Distance between page origins in content units; page i is centred when content sits at x
        /// = -slideWidth * i.
        /// </summary>
        public float slideWidth = 640;
        /// <summary>
        /// Multiplier from screen pixels dragged to content units moved.
        /// </summary>
        public float slideSacle = 3;
        /// <summary>
        /// SmoothDamp smoothing time in seconds for the snap to a page.
        /// </summary>
        public float dockDuration = 0.1f;

        protected virtual void Start()
        {
            targetPosition = content.localPosition;
            sliding = false;
            docking = false;
        }

        protected virtual void Update()
        {
            // These branches are exclusive, so the press frame only begins a drag and the release
            // frame only ends it.
            if (Input.GetMouseButtonDown(0))
            {
                SlideBegan(Input.mousePosition);
            }
            else if(Input.GetMouseButton(0))
            {
                Slide(Input.mousePosition);
            }
            else if(Input.GetMouseButtonUp(0))
            {
                SlideEnded(Input.mousePosition);
            }

            // Easing runs only between a release and the next press, so a new drag takes over
            // mid-snap.
            if(docking && !sliding)
            {
                content.transform.localPosition = Vector3.SmoothDamp(content.transform.localPosition, targetPosition, ref velocity, dockDuration);
                // Stopping within 0.05 units clears the flag, so later frames leave the position
                // alone.
                if(Mathf.Abs(Vector3.Distance(content.transform.localPosition, targetPosition)) < 0.05f)
                {
                    docking = false;
                }
            }
        }

        public override void FadeIn(float duration = 0.5f, System.Action callback = null)
        {
            base.FadeIn(duration, callback);
            // Rebuilds the pages each time the list fades in, so progress changes made while it
            // was hidden show up.
            FillContent();
        }

        public virtual void FillContent()
        {
            // With no Library instance or no current category, the list keeps whatever it showed
            // before.
            if (Utils.Singleton<Manager.Library>.IsInstanceExists)
            {
                var category = Utils.Singleton<Manager.Library>.instance.current;
                if (category != null)
                {
                    currentCategory = category;
                    var progress = category.progress;
                    var length = progress.Length;
                    // Example: 12 ratings with 4 per page gives page 3, past the last page, so
                    // it is stepped back one and a full progress string still lands on the last
                    // real page.
                    var index = length / category.itemPerPage;
                    // The index > 0 test keeps the start page from going below zero.
                    if(index > 0 && index * category.itemPerPage >= category.itemCount)
                    {
                        index--;
                    }

                    // Rounds up. For example, 10 items with 4 per page gives 2 remainder 2, so 3
                    // pages. itemPerPage must not be zero, because these integer divisions throw
                    // on zero.
                    var page = category.itemCount / category.itemPerPage;
                    if(category.itemCount % category.itemPerPage != 0)
                    {
                        page++;
                    }

                    Initialize(index, page);
                }
            }
        }

        public virtual void Initialize(int index, int total)
        {
            // Clears the slides of a previous fill. The test skips a Slide that sits on content
            // itself, since GetComponentsInChildren also returns the parent's own component.
            var slides = content.GetComponentsInChildren<Slide>();

            foreach(var slide in slides)
            {
                if(slide.gameObject != content.gameObject)
                {
                    Destroy(slide.gameObject);
                }
            }

            currentSlide = InitSlide(index);

            if(currentSlide == null)
            {
                // If the prefab cannot be created, the old positions and indices are left as they
                // were.
                return;
            }

            // For example, index 2 with width 640 puts content at x -1280, which centres the slide
            // made at x 1280.
            content.localPosition = new Vector3(-slideWidth * index, 0, 0);
            targetPosition = content.localPosition;

            current = index;
            this.total = total;

            // Setting both to -1 matches no page, so LoadPrevAndNextSlide does not shift slides
            // and only creates the two neighbours.
            prev = -1;
            next = -1;
            prevSlide = null;
            nextSlide = null;

            sliding = false;
            docking = false;

            UpdateUI();
            LoadPrevAndNextSlide();
        }

        /// <summary>
        /// Reuses slides after a one-page move. Going back, current equals the old prev: the old
        /// next slide is destroyed and the others shift right. For example, at page 3 with 2 and 4
        /// loaded, a swipe to 2 destroys 4, makes 3 the next slide and 2 the current one, then
        /// creates page 1. Going forward mirrors this. If current did not change, no branch runs
        /// and only missing neighbours inside the range are created.
        /// </summary>
        private void LoadPrevAndNextSlide()
        {
            if (current == prev)
            {
                if (nextSlide != null)
                {
                    Destroy(nextSlide.gameObject);
                }

                nextSlide = currentSlide;
                currentSlide = prevSlide;
                prevSlide = null;
            }
            else if (current == next)
            {
                if (prevSlide != null)
                {
                    Destroy(prevSlide.gameObject);
                }

                prevSlide = currentSlide;
                currentSlide = nextSlide;
                nextSlide = null;
            }

            prev = current - 1;
            next = current + 1;

            if (prevSlide == null && prev >= 0)
            {
                prevSlide = InitSlide(prev);
            }
            // The last page gets no next slide, and page 0 gets no previous slide.
            if (nextSlide == null && next <= total - 1)
            {
                nextSlide = InitSlide(next);
            }
        }

        protected virtual void SlideBegan(Vector3 position)
        {
            // A press during a drag is ignored, so initPostion and the start point stay those of
            // the first press.
            if (sliding)
            {
                return;
            }

            sliding = true;
            effected = false;
            initPostion = content.localPosition;
            slideStartPosition = position;
        }

        protected virtual void Slide(Vector3 position)
        {
            if (sliding)
            {
                if(!effected)
                {
                    // Screen.width / 10 is integer division; at 1080 pixels wide the threshold is
                    // 108.
                    if (Mathf.Abs(slideStartPosition.x - position.x) >= Screen.width / 10)
                    {
                        effected = true;
                    }
                }
                else
                {
                    if (Mathf.Abs(slideStartPosition.x - position.x) < Screen.width / 20)
                    {
                        effected = false;
                    }
                }

                // Content follows the pointer from its starting position, scaled. A 50-pixel drag
                // left with slideSacle 3 moves it to initPostion.x - 150. y is forced to 0.
                content.localPosition = new Vector3(initPostion.x, 0, 0) + new Vector3((position.x - slideStartPosition.x) * slideSacle, 0, 0);
            }
        }

        protected virtual void SlideEnded(Vector3 position)
        {
            if (!sliding)
            {
                return;
            }

            sliding = false;
            // Only a move strictly wider than a tenth of the screen changes the page; shorter
            // drags dock back to the same page.
            if (Mathf.Abs(slideStartPosition.x - position.x) > Screen.width / 10)
            {   
				// Dragging left moves forward. Past the first or last page current is not changed,
				// so the strip springs back.
				if (slideStartPosition.x > position.x && current < total - 1)
				{
					current++;
				}
				else if(slideStartPosition.x < position.x && current > 0)
				{
					current--;
				}
            }

            // This must run after current changes and before the next drag, so the neighbours
            // exist at their new indices.
            LoadPrevAndNextSlide();

            // For example, current 1 targets x -640.
            targetPosition = -current * new Vector3(slideWidth, 0, 0);
            effected = false;
            docking = true;

            UpdateUI();
        }

        protected virtual Slide InitSlide(int index)
        {
            // The slide is parented under content, so it moves with the strip.
            var slide = Instantiate(slidePrefab, content);
            if(slide == null)
            {
                Debug.Log("[Slider.Initialize] slide init error.");
                return null;
            }

            slide.transform.localPosition = new Vector3(slideWidth * index, 0, 0);

            if(currentCategory != null)
            {
                // The slide's setup coroutine runs on this component, so it stops if this object
                // is deactivated or destroyed.
                StartCoroutine(slide.Initialize(currentCategory, index));
            }
            return slide;
        }

        protected virtual void UpdateUI()
        {
            prevIndicator.SetActive(false);
            nextIndicator.SetActive(false);
            // The back indicator is hidden on the first page and the forward one on the last.
            prevIndicator.SetActive(current != 0);
            nextIndicator.SetActive(current != total - 1);
            if(progressText != null)
            {
                // Shows the page as one-based, for example "1/3" for current 0 of 3.
                progressText.text = string.Format("{0:D}/{1:D}", current + 1, total);
            }
        }
    }
}
