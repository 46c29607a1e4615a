/*
 * Runs an animal quiz. A static table maps each category name to four questions, and the answer at
 * index 0 of each is the correct one. SetQuestion fills the on-screen question, the hint and four
 * shuffled answer slots, and SelectGoodAnswer or SelectBadAnswer react to the player's pick.
 * Answered questions are kept in a static list and in an append-only binary file, which Awake
 * replays so progress survives restarts. Awake copies the inspector references into static fields,
 * so the static methods work only after an instance has awoken.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Expects its first child to hold the question UI and exactly four DTAnswer slots in answers,
/// since SetQuestion indexes answers 0 to 3 without checking the length.
/// </summary>
public class DTQuestions : MonoBehaviour {
    public DTAnswer[] answers;
    public GameObject hintPanel;
    public UILabel hintLabel;
    public UILabel questionLabel;
    /// <summary>
    /// Shown and hidden by alpha rather than by activation: Awake sets it to 0 and TweenWinner
    /// animates it.
    /// </summary>
    public UIPanel winPanel;

    /// <summary>
    /// Static mirrors of the inspector fields, assigned in Awake. The static methods read only
    /// these, so calling them before any instance's Awake dereferences null.
    /// </summary>
    private static DTAnswer[] _answers;
    private static GameObject _hintPanel;
    private static UILabel _questionLabel;
    private static UILabel _hintPanelLabel;
    /// <summary>
    /// The first child of this object. It stays hidden until SetQuestion shows a question, and
    /// SelectGoodAnswer hides it again.
    /// </summary>
    private static GameObject content;

    /// <summary>
    /// Append-only record of every question answered, written by SelectGoodAnswer and read back in
    /// Awake.
    /// </summary>
    public static string SAVED_QUESTIONS_PATH { get { return Application.persistentDataPath + "/saved.q"; } }

    /// <summary>
    /// Shared by every instance because it is static. Awake creates it only when it is null, then
    /// adds the replayed records to it.
    /// </summary>
    public static List<QA> answeredQuestions;

    /// <summary>
    /// SetQuestion sets these and SelectGoodAnswer consumes them. The category and index are kept
    /// beside the QA because the save file stores that pair, not the QA itself.
    /// </summary>
    private static QA activeQuestion;
    private static string activeCategory;
    private static int activeIndex;

    private void Awake() {
        if (answeredQuestions == null) {
            answeredQuestions = new List<QA>();
        }

        // GetChild(0) fails if this object has no children, so the question UI must be its first
        // child.
        content = transform.GetChild(0).gameObject;
        content.SetActive(false);
        winPanel.alpha = 0;
        _answers = answers;
        _hintPanel = hintPanel;
        _questionLabel = questionLabel;
        _hintPanelLabel = hintLabel;

        // OpenOrCreate gives a first run, which has no file yet, an empty stream, so the loop body
        // never runs.
        var f = File.Open(SAVED_QUESTIONS_PATH, FileMode.OpenOrCreate);
        var reader = new BinaryReader(f);
        // Offset where the current record began, kept so that a partial record can be cut off in
        // the catch below.
        long recordStart = 0;
        try {
            // Each record is an Int32 character count, that many characters, then an Int32
            // question index, as SelectGoodAnswer writes it. For Orca index 2 that is 4, the four
            // UTF-8 bytes of Orca, then 2: twelve bytes in all.
            while (f.Position < f.Length) {
                recordStart = f.Position;
                string cat = new string(reader.ReadChars(reader.ReadInt32()));
                int idx = reader.ReadInt32();
                try {
                    // A category missing from the table, or an index past its end, throws here.
                    // Catching every exception skips just that record and keeps reading the rest.
                    answeredQuestions.Add(DTQuestions.questions[cat][idx]);
                } catch (Exception) {
                    Debug.Log("old QA: " + cat + ":" + idx);
                }
            }
        } catch (EndOfStreamException) {
            // A final record cut short by an unfinished write is dropped, so the next one is
            // appended after the last whole record.
            f.SetLength(recordStart);
        }
        // Closing the reader also closes its underlying stream f.
        reader.Close();
        f.Close();
    }

    /// <summary>
    /// Static so that code without a reference to this instance can request the win animation.
    /// Update turns each request into one coroutine.
    /// </summary>
    public static bool showAWinner;
    private void Update() {
        // The flag is cleared before starting, so one request does not start a new coroutine on
        // every frame.
        if (showAWinner) {
            showAWinner = false;
            StartCoroutine(TweenWinner());
        }
    }
    /// <summary>
    /// Fades the win panel from fully visible to hidden over three seconds of real time, so changes
    /// to Time.timeScale do not stretch or freeze it.
    /// </summary>
    private IEnumerator TweenWinner() {
        winPanel.alpha = 1;
        var start = Time.realtimeSinceStartup;
        while ((Time.realtimeSinceStartup - start) < 3) {
            var t = (Time.realtimeSinceStartup - start) / 3f;
            // A cubic ease keeps alpha high and drops it late. At 1.5 s, t is 0.5 and alpha is 1 -
            // 0.125 = 0.875; at 2.7 s, t is 0.9 and alpha is about 0.27.
            winPanel.alpha = 1 - t*t*t;
            yield return null;
        }
        // The loop exits before t reaches 1, so the last alpha it set is above 0; this line hides
        // the panel fully.
        winPanel.alpha = 0;
    }

    /// <summary>
    /// A wrong pick only reveals the hint panel, whose text SetQuestion already filled. Nothing is
    /// recorded and the active question stays set.
    /// </summary>
    public static void SelectBadAnswer() {
        _hintPanel.SetActive(true);
    }

    /// <summary>
    /// Records the answer in memory and in the file, which Awake reads back as answered.
    /// </summary>
    public static void SelectGoodAnswer() {
        // Precondition: SetQuestion must have shown a question, because the active question,
        // category and index it set are what get saved here.
        content.SetActive(false);
        answeredQuestions.Add(activeQuestion);
        // Only the QA is cleared. activeCategory and activeIndex stay set and are written to the
        // file below.
        activeQuestion = null;

        //Set the 'answered' info
        var f = File.Open(SAVED_QUESTIONS_PATH, FileMode.Append);
        // FileMode.Append writes at the end of the file, so records build up in answer order and
        // Awake replays them in that order.
        var writer = new BinaryWriter(f);
        var chrs = activeCategory.ToCharArray();
        // The length prefix counts characters rather than bytes, which matches ReadChars in Awake,
        // since that reads a count of characters.
        writer.Write(chrs.Length);
        writer.Write(chrs);
        writer.Write(activeIndex);
        writer.Flush();
        // Closing the writer also closes its underlying stream f.
        writer.Close();
        f.Close();
    }

    /// <summary>
    /// Reports whether a question has been answered, using List.Contains on QA objects. Entries
    /// replayed by Awake and those added by SelectGoodAnswer both come from the same static table,
    /// so the same QA instances are compared.
    /// </summary>
    public static bool IsUnlocked(string category, int index) {
        QA q = null;
        try {
            q = questions[category][index];
        } catch (IndexOutOfRangeException) {
            Debug.Log("Couldn't find question: " + category + " : " + index);
            return false;
        }
        return answeredQuestions.Contains(q);
    }
    /// <summary>
    /// Shows one question. It checks the lookup, skips a question already answered, then fills the
    /// hint, the question and the four answer slots with LanguageDictionary text.
    /// </summary>
    public static void SetQuestion(string category, int index) {
        // Keys match exactly under the default comparer, so orca would not find Orca.
        if (!questions.ContainsKey(category)) {
            Debug.Log(string.Format("Question Category '{0}' not found.", category));
            return;
        }
        var qs = questions[category];
        // Every category holds four entries, so SetQuestion("Orca", 4) logs "has 4" and returns
        // with nothing shown.
        if(qs.Length<=index) {
            Debug.Log(string.Format("Question Category '{0}' index of {1} not found (has {2})", category, index, qs.Length));
            return;
        }
        // The active fields are set before the answered check. For an answered question,
        // activeCategory and activeIndex then point at it while activeQuestion is cleared.
        activeQuestion = qs[index];
        activeCategory = category;
        activeIndex = index;
        if (answeredQuestions.Contains(activeQuestion)) {
            Debug.Log(string.Format("Already answered question {0}:{1}", category, index));
            activeQuestion = null;
            return;
        }
        // Display text comes from LanguageDictionary keys built from the category and index, not
        // from the QA strings. For Orca index 2 the hint key is Orca_Q2H, the question key is
        // Orca_Q2 and the answer keys are Orca_Q2_A0 to Orca_Q2_A3.
        _hintPanelLabel.text = LanguageDictionary.GetText(category + "_Q" + index + "H");
        // The hint label is filled now, so SelectBadAnswer only has to reveal its panel.
        content.SetActive(true);
        _questionLabel.text = LanguageDictionary.GetText(category + "_Q" + index);

        // By convention answers[0] is the correct answer.
        var usedNums = new List<int>();
        // i is the on-screen slot and advances only when an unused source index rnd turns up.
        // Drawing at random until each of 0 to 3 is used takes about 8.3 draws on average (1 + 4/3
        // + 2 + 4).
        for (int i = 0; i < 4; ) {
            int rnd = Random.Range(0, 4);
            // With setOrder, slot i shows answer i. The true/false entries therefore keep their
            // choices at a) and b), and their empty third and fourth answers fall on c) and d).
            if (activeQuestion.setOrder) {
                rnd = i;   
            }
            // A repeated draw restarts the iteration without advancing i. With draws 2, 2, 0, 3,
            // 1: slot a gets answer 2, slot b gets answer 0 and is the good one, slot c gets
            // answer 3 and slot d gets answer 1.
            if (usedNums.Contains(rnd)) continue;
            usedNums.Add(rnd);
            // The slot whose source is answer 0 is the correct one, wherever the shuffle places
            // it.
            _answers[i].isGood = rnd == 0;
            // done is reset for every slot, so its state from the previous question does not carry
            // over.
            _answers[i].done.SetActive(false);
            // An empty source answer blanks the slot and activates done instead of showing a
            // letter and text.
            if (activeQuestion.answers[rnd] == string.Empty) {
                _answers[i].label.text = string.Empty;
                _answers[i].done.SetActive(true);
            } else {
                // The letter follows the slot position i, not the source index rnd, so the letters
                // read a) to d) down the slots whatever the shuffle.
                switch (i) {
                    case 0:_answers[i].label.text = "a) "; break;
                    case 1:_answers[i].label.text = "b) "; break;
                    case 2:_answers[i].label.text = "c) "; break;
                    case 3:_answers[i].label.text = "d) "; break;
                }
                // The localized text for source answer rnd is appended after the letter.
                _answers[i].label.text += LanguageDictionary.GetText(category + "_Q" + index + "_A" + rnd);
            }
            i++;
        }
    }

    /// <summary>
    /// The static constructor builds this once, before any static member of the class is first
    /// used, so it is ready when Awake replays records. Each value holds four QA entries, and an
    /// entry's position, together with its key, is what the save file records.
    /// </summary>
    static Dictionary<string, QA[]> questions;
    /// <summary>
    /// Dictionary.Add throws on a repeated key, so each category name below must be distinct.
    /// </summary>
    static DTQuestions() {
        questions = new Dictionary<string, QA[]>();
        // In every QA, answers[0] is the correct choice. SetQuestion shuffles the display order
        // unless setOrder is true.
        questions.Add("Great White Shark", new QA[] {
            new QA {
                // Of these fields, this file reads only answers (to detect string.Empty slots) and
                // setOrder. The displayed wording comes from LanguageDictionary.
                question = "What is a breaching attack?",
                hint = "One of nature's most amazing sights the breach attack is performed when the shark sees prey above it.",
                answers = new string[] {
                    "The shark attacks from underneath and launches itself out of the water.",
                    "The shark takes a test bite to make sure its food.",
                    "The shark attacks from behind to catch prey off guard.",
                    "The shark goes straight for a fin, tail, or flipper to keep its prey from swimming away."
                }
            },
            new QA {
                question = "Sharks are cartilaginous fish; that means what?",
                hint = "Cartilage is a flexible and light-weight tissue that allows the shark to be quick and agile.",
                answers = new string[] {
                    "Sharks have skeletons made of cartilage instead of bones.",
                    "Sharks have slender bodies that help them become highly adapted predators.",
                    "Sharks have multiple rows of teeth.",
                    "All of the shark's senses are heightened."
                }
            },
            new QA {
                question = "The Great White, the ultimate predator has heightened senses but which is its least used sense?",
                hint = "Sharks have good eyesight but rely on their sense of smell, hearing, and touch while hunting for prey.",
                answers = new string[] {
                    "Sight",
                    "Smell",
                    "Hearing",
                    "Touch"
                }
            },
            new QA {
                question = "Great White Shark Question #4",
                hint = "this is the hint",
                answers = new string[] {
                    "correctAnswer",
                    "answer2",
                    "answer3",
                    "answer4"
                }
            }
        });
        questions.Add("Seahorse", new QA[] {
            new QA {
                question = "Seahorses have prehensile tails, what does having a prehensile tail mean?",
                hint = "Seahorses are not the greatest swimmers so they rely on being able to grab onto grass and coral to anchor and camouflage themselves.",
                answers = new string[] {
                    "They can grab things and use their tail like an arm.",
                    "Their delicate tails can break off but can also grow back.",
                    "Pulling oxygen in through their tails.",
                    "Before seahorses are born they are carried within the tail."
                }
            },
            new QA {
                question = "What is a brood pouch?",
                hint = "Seahorses are among the only animal species on Earth in which the male bears the unborn young.",
                answers = new string[] {
                    "A pouch on the male's abdomen used for carrying eggs.",
                    "An air pocket that is used to move up and down while swimming.",
                    "A small pouch used for carrying food.",
                    "Just like gills it allows oxygen to be extracted from the water."
                }
            },
            new QA {
                question = "Seahorses eat nonstop they can consume over 3,000 brine shrimp a day, why do they eat so much?",
                hint = "Food passes through their digestive system extremely quick and so eating is a matter of life and death.",
                answers = new string[] {
                    "They have no stomach so they continually eat to stay alive.",
                    "They eat to store energy for sexual reproduction.",
                    "Seahorses just have big appetites scientists are unsure why they eat nonstop.",
                    "Eat before moving to a new location, swimming is very hard on them."
                }
            },
            new QA {
                question = "Seahorse Question #4",
                hint = "this is the hint",
                answers = new string[] {
                    "correctAnswer",
                    "answer2",
                    "answer3",
                    "answer4"
                }
            }
        });
        // Index 1 is a true/false entry: answers[0] and answers[1] hold the choices, and the last
        // two are string.Empty and become blank slots. setOrder keeps True. at a) as the correct
        // slot.
        questions.Add("Clown Anemonefish", new QA[] {
            new QA {
                question = "The clownfish is known for its relationship with the sea anemone; how does the anemone protect it?",
                hint = "The clownfish has a layer of mucus on its skin that makes it immune to the anemone.",
                answers = new string[] {
                    "It provides shelter, food, and it stings predators.",
                    "It makes the clownfish appear larger when hiding within it.",
                    "Predators stay away because it resembles the venomous, Lionfish.",
                    "The anemone gives off a putrid odor."
                }
            },
            new QA {
                question = "True or False: Clownfish are all born male and have the ability of turning into females.",
                hint = "True. There needs to be a dominant female and if a dominant female leaves or dies, the largest male in the group will change to become the breeding female.",
                answers = new string[] {
                    "True.",
                    "False.",
                    string.Empty,
                    string.Empty
                },
                setOrder = true
            },
            new QA {
                question = "Clownfish are known for their bright and vibrant colors, which three colors make up a clownfish?",
                hint = "Clownfish have large, white stripes that are outlined in thin, black lines.",
                answers = new string[] {
                    "Orange, White, and Black",
                    "Orange, Red, and Yellow",
                    "Orange, Yellow, and Brown",
                    "Orange, White, and Pink"
                }
            },
            new QA {
                question = "ClownfishQuestion #4",
                hint = "this is the hint",
                answers = new string[] {
                    "correctAnswer",
                    "answer2",
                    "answer3",
                    "answer4"
                }
            }
        });
        questions.Add("Puffer Fish", new QA[] {
            new QA { 
                question = "Pufferfish are known for their unique defensive mechanism, which is?",
                hint = "Pufferfish have very elastic stomachs.",
                answers = new string[] { 
                    "They fill their stomach with water to blow themselves up like a balloon.",
                    "They change color to camouflage with their environment.",
                    "They shoot ink to blind predators and then escape.",
                    "They can shoot venomous quills at predators."
                } 
            },
            new QA { 
                question = "Fugu is a Japanese dish made from pufferfish. Why can it only be made from highly trained and licensed Fugu chefs?",
                hint = "Tetrodotoxin, is powerful toxin. One puffer has enough toxin to kill 30 adult humans and the worst part is there is no known antidote!",
                answers = new string[] { 
                    "Pufferfish contains an extremely dangerous poison.",
                    "Pufferfish have a hard, scaly body that is very difficult to cut.",
                    "The meat shrivels up when it comes in contact with oxygen.",
                    "The necessary equipment is very difficult to use."
                } 
            },
            new QA { 
                question = "The puffer's skin is its second line of defense, what makes its skin defensive?",
                hint = "The skin makes the puffer unappetizing to predators due to it becoming a painful choking hazard.",
                answers = new string[] { 
                    "The puffer is covered in rough and pointy spikes.",
                    "It secretes poisonous mucus.",
                    "The skin produces an electrical charge similar to certain eels.",
                    "It secretes a putrid odor into the water."
                } 
            },
            new QA {
                question = "Pufferfish Question #4",
                hint = "this is the hint",
                answers = new string[] {
                    "correctAnswer",
                    "answer2",
                    "answer3",
                    "answer4"
                }
            }
        });
        questions.Add("Stingray", new QA[] {
            new QA { 
                question = "What is the Ampullae of Lorenzini?",
                hint = "The Ampullae of Lorenzini is used to pick up the natural, electrical charges of potential prey.",
                answers = new string[] { 
                    "Electrical sensors.",
                    "The barbs on the tail.",
                    "The gill slits.",
                    "A venom producing organ."
                } 
            },
            new QA { 
                question = "When some stingrays swim the motion resembles what animal?",
                hint = "Some stingrays flap their massive wing-like pectoral fins while swimming.",
                answers = new string[] { 
                    "Bird.",
                    "Dolphin.",
                    "Snake.",
                    "Jellyfish."
                } 
            },
            new QA { 
                question = "How do stingrays use the shape of their bodies to avoid predators?",
                hint = "The position of the stingray's eyes along with its flat body allows the stingray to bury itself and still keep an eye out for danger.",
                answers = new string[] { 
                    "They hide by burying their bodies under the seafloor.",
                    "They flap their massive pectoral fins to appear larger.",
                    "They wrap their thin bodies around large rocks as a form of camouflage.",
                    "They float along the water's surface to disguise themselves."
                } 
            },
            new QA {
                question = "Stingray Question #4",
                hint = "this is the hint",
                answers = new string[] {
                    "correctAnswer",
                    "answer2",
                    "answer3",
                    "answer4"
                }
            }
        });
        // Index 2 follows the same true/false layout with setOrder, so it shows a) True. and b)
        // False., with c) and d) blank.
        questions.Add("Box Jellyfish", new QA[] {
            new QA {
                question = "Where do box jellyfish get their name from?",
                hint = "The name comes from the physical shape of the box jellyfish.",
                answers = new string[] {
                    "Their bell has a cube, box-like shape.",
                    "Large groups tend to swim in a box-like formation.",
                    "Box refers to a coffin; the term serves as a warning of its deadliness.",
                    "The ability of tucking their tentacles inside their body."
                }
            },
            new QA {
                question = "The box jellyfish is the favorite food of which animal?",
                hint = "This reptile is immune to their stings because of its thick skin and hard shell.",
                answers = new string[] {
                    "Sea Turtle.",
                    "Seals.",
                    "Octopus.",
                    "Dolphin."
                }
            },
            new QA {
                question = "True or False: The box jelly fish has 24 eyes.",
                hint = "True. The box jellyfish has a group of 6 eyes on each of the four sides of its bell.",
                answers = new string[] {
                    "True.",
                    "False.",
                    string.Empty,
                    string.Empty
                },
                setOrder = true
            },
            new QA {
                question = "Jellyfish Question #4",
                hint = "this is the hint",
                answers = new string[] {
                    "correctAnswer",
                    "answer2",
                    "answer3",
                    "answer4"
                }
            }
        });
        // In the true/false entry at index 1, False. sits at answers[0]. It is therefore the
        // correct choice and shows as a), ahead of True.
        questions.Add("Giant Octopus", new QA[] {
            new QA {
                question = "Aside from shooting ink what ability does the octopus have to avoid predators?",
                hint = "The octopus is a master of camouflage that can not only change color instantly it can change its texture.",
                answers = new string[] {
                    "Camouflage, it can change its color almost instantly.",
                    "It flares its arms up to make it double in size.",
                    "It secretes a putrid odor from its suckers.",
                    "The octopus is covered in a venomous mucus."
                }
            },
            new QA {
                question = "True or False: If an octopus loses one of its arms it will most likely die because it needs all its arms to swim.",
                hint = "False. If an octopus loses one of its arms it has the ability of growing a new one!",
                answers = new string[] {
                    "False.",
                    "True.",
                    string.Empty,
                    string.Empty
                },
                setOrder = true
            },
            new QA {
                question = "What is one way that the octopus can communicate with other?",
                hint = " Their ability to communicate is also how they avoid predators.",
                answers = new string[] {
                    "Using its ability to change colors.",
                    "Using its arms to perform sign language.",
                    "Leaving ink clouds.",
                    "Wrapping their arms together."
                }
            },
            new QA {
                question = "Giant Octopus Question #4",
                hint = "this is the hint",
                answers = new string[] {
                    "correctAnswer",
                    "answer2",
                    "answer3",
                    "answer4"
                }
            }
        });
        questions.Add("Loggerhead Sea Turtle", new QA[] {
            new QA {
                question = "What is the average lifespan of the Loggerhead Sea Turtle?",
                hint = "The average loggerhead doesn’t live past 60 years.",
                answers = new string[] {
                    "30 - 60 years.",
                    "10 - 20 years.",
                    "70 - 75 years.",
                    "80 - 110 years."
                }
            },
            new QA {
                question = "What part of the sea turtle is referred to as the carapace?",
                hint = "The carapace refers to the hardest part of the turtle and its main source of protection.",
                answers = new string[] {
                    "The top of the shell.",
                    "The bottom of the shell.",
                    "The turtle's head.",
                    "The tail."
                }
            },
            new QA {
                question = "Loggerheads will spend their entire life out at sea and will only come out of the water for?",
                hint = "Females return to the place of their birth to lay her eggs. The eggs are then left to fend for themselves. Once hatched the babies know to head straight for the sea!",
                answers = new string[] {
                    "Females leave the water to lay eggs.",
                    "Environmental issues have forced them to look for new food sources.",
                    "Perform mating ritual.",
                    "To heal any wounds."
                }
            },
            new QA {
                question = "Loggerhead Sea Turtle Question #4",
                hint = "this is the hint",
                answers = new string[] {
                    "correctAnswer",
                    "answer2",
                    "answer3",
                    "answer4"
                }
            }
        });
        // Index 1 sets setOrder with four non-empty answers, so its answers appear unshuffled and
        // All of the above. shows as a), the correct slot.
        questions.Add("Bottlenose Dolphin", new QA[] {
            new QA {
                question = "What is echolocation?",
                hint = "The dolphin sends an “echo” that bounces off objects and informs the dolphin of the size, shape, density, and distance of an object.",
                answers = new string[] {
                    "Works like sonar helping dolphins to navigate and receive information.",
                    "A dolphin call, that echoes across great distances to communicate with other dolphins.",
                    "Scientists tag them to receive information for studying dolphins.",
                    "A swimming ritual performed by males to attract a mate."
                }
            },
            new QA {
                question = "How do dolphins communicate with each other?",
                hint = "Dolphins are extremely friendly and highly vocal and can often be heard whistling and squeaking at each other; however, they also use body language to communicate.",
                answers = new string[] {
                    "All of the above.",
                    "Leaping into the air.",
                    "Slapping their tails on the water's surface.",
                    "An intricate system of various whistles and squeaks."
                },
                setOrder = true
            },
            new QA {
                question = "In short bursts the dolphin can swim at speed of up to?",
                hint = "On average, dolphins swim around 3-7 mph (4-11 km/h) but they can reach speeds of over 15 mph (24 km/h) in short bursts but no more than 25 mph (40 km/h).",
                answers = new string[] {
                    "18-22 mph (28-35 km/h)",
                    "30-38 mph (48-61 km/h)",
                    "9-16 mph (14-25 km/h)",
                    "37-44 mph (59-70 km/h)"
                }
            },
            new QA {
                question = "Bottlenose Dolphin Question #4",
                hint = "this is the hint",
                answers = new string[] {
                    "correctAnswer",
                    "answer2",
                    "answer3",
                    "answer4"
                }
            }
        });
        // C# allows the trailing comma in the first entry's answers array, which still has four
        // elements. Index 1 is a true/false entry with setOrder.
        questions.Add("Orca", new QA[] {
            new QA {
                question = "The Orca is the largest animal belonging to what family?",
                hint = "The orca is one of the world's most powerful predators and the most easily recognized whale; however, it doesn't belong to a whale family.",
                answers = new string[] {
                    "Oceanic Dolphins (Delphinidae Family).",
                    "Rorqual Whales (Balaenopteridae Family).",
                    "Beaked Whales (Ziphiidae Family).",
                    "Right Whales (Balaenidae Family).",
                }
            },
            new QA {
                question = "True or False: Orcas use Echolocation just like dolphins to navigate and receive information about their surroundings.",
                hint = "True. The Orca projects sounds into the water that bounce off an object and return with an “echo.” The Orca then knows the size, shape, density, and distance of an object.",
                answers = new string[] {
                    "True.",
                    "False.",
                    string.Empty,
                    string.Empty
                },
                setOrder = true
            },
            new QA {
                question = "Orcas hunt in large groups that can consist of up to 40 whales! What are these groups called?",
                hint = "A group of Orcas is often compared to a pack of wolves for their use of various tactics for working together and hunting cooperatively. They even sometimes swim in formations like a flock of ducks or geese.",
                answers = new string[] {
                    "Pods.",
                    "Pack.",
                    "Troop.",
                    "Flock."
                }
            },
            new QA {
                question = "Orca Question #4",
                hint = "this is the hint",
                answers = new string[] {
                    "correctAnswer",
                    "answer2",
                    "answer3",
                    "answer4"
                }
            }
        });
    }
}
